/*
 * Toggle that can tint its graphic and an optional label with the highlighted color while on,
 * restoring the colors captured in Awake when off. It raises onClick on each click the toggle
 * accepts. Like UIText, it can keep a function that supplies the label text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIToggle : Toggle
{
    /// <summary>
    /// クリック用イベント
    /// </summary>
    [System.Serializable]
    public class ToggleClickedEvent : UnityEvent { };

    /// <summary>
    /// テキストコンポーネント
    /// </summary>
    public UnityEngine.UI.Text text;
    
    /// <summary>
    /// ハイライトグラフィック
    /// </summary>
    public bool isHighLightGraphic = false;
    
    
    /// <summary>
    /// ハイライトテキスト
    /// </summary>
    public bool isHighLightText = false;
    
    private Color oldGraphicColor;
    private Color oldTextColor;
    
    /// <summary>
    /// クリック処理
    /// </summary>
    public ToggleClickedEvent onClick;

    private System.Func<string> getText = null;

    /// <summary>
    /// Colors are captured before the first SwitchColor so that the off state restores the original
    /// colors. The listener then keeps the tint in step with isOn.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        
        if (targetGraphic != null) {
            oldGraphicColor = targetGraphic.color;
        }
        
        if (text != null) {
            oldTextColor = text.color;
        }

        onValueChanged.AddListener(SwitchColor);        
        SwitchColor(isOn);
    }
    
    private void SwitchColor(bool on) {
        if (isHighLightGraphic && targetGraphic != null) {
            // Reads isOn rather than the argument; both hold the new value when called from
            // onValueChanged.
            targetGraphic.color = this.isOn ? colors.highlightedColor : oldGraphicColor;
        }
        
        if (isHighLightText && text != null) {
            text.color = this.isOn ? colors.highlightedColor : oldTextColor;
        }
    }
    
    /// <summary>
    /// インタラクション
    /// </summary>
    /// <param name="eventData">イベントデータ</param>
    public override void OnPointerClick(PointerEventData eventData) {
        // The base handles the toggle first. onClick is then raised on every click the base takes,
        // whether or not isOn changed.
        bool taken = IsActive() && IsInteractable();
        base.OnPointerClick(eventData);

        if (onClick != null && taken){
            onClick.Invoke();
        }

    }
    
    
    public void RefleshText() {
        if (getText != null)
            text.text = getText();
    }
    
    
    /// <summary>
    /// Without a text component nothing is stored, so RefleshText then does nothing.
    /// </summary>
    public void SetText(System.Func<string> func) {
        if (text != null) {
            getText = func;
            text.text = func();
        }
    }
    
    
    public void SetText(string _text) {
        SetText(() => { return _text; });
    }
    
    
    public void SetText(WelteDor.RDStrings str) {
        SetText(() => { return str.Name; });
    }
}
