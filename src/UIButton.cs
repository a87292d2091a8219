/*
 * Button whose label comes from a stored function: SetText applies it at once, and RefleshText
 * re-reads it so changing values can be refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIButton : Button {
    public Text text;

    Func<string> getText = null;

    public void RefleshText() {
        if (getText != null) {
            text.text = getText();
        }
    }

    public void SetText(Func<string> func) {
        getText = func;
        text.text = func();
    }

    public void SetText(string value) {
        SetText(() => value);
    }
}
