/*
 * Text component that can hold a function for its content: SetText evaluates it at once, and
 * RefleshText evaluates it again later.
 */
using UnityEngine;

public class UIText : UnityEngine.UI.Text
{
    private System.Func<string> getText = null;

    public void RefleshText() {
        if (getText != null)
            text = getText();
    }
    
    
    public void SetText(System.Func<string> func) {
        getText = func;
        text = func();
    }
    
    
    public void SetText(string _text) {
        SetText(() => { return _text; });
    }
    
    
    public void SetText(WelteDor.RDStrings str) {
        SetText(() => { return str.Name; });
    }
}
