/*
 * Horizontal layout that shows an icon, a text or both; each SetText overload switches the needed
 * children on or off before applying. Text comes from a stored function, so RefleshText can
 * re-read it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIIconText : HorizontalLayoutGroup {
    [SerializeField] public Image icon;
    [SerializeField] public Text text;

    Func<string> getText = null;

    public void RefleshText() {
        if (getText != null) {
            text.text = getText();
        }
    }

    /// <summary>
    /// Shows only the icon and keeps the previous text function, so RefleshText still writes into
    /// the hidden text.
    /// </summary>
    public void SetText(Sprite s) {
        if (icon.gameObject.activeSelf == false) {
            icon.gameObject.SetActive(true);
        }
        if (text.gameObject.activeSelf == true) {
            text.gameObject.SetActive(false);
        }
        icon.sprite = s;
    }

    public void SetText(Sprite s, Func<string> txt) {
        if (icon.gameObject.activeSelf == false) {
            icon.gameObject.SetActive(true);
        }
        if (text.gameObject.activeSelf == false) {
            text.gameObject.SetActive(true);
        }
        icon.sprite = s;
        getText = txt;
        text.text = getText();
    }

    public void SetText(Sprite s, string txt) {
        if (icon.gameObject.activeSelf == false) {
            icon.gameObject.SetActive(true);
        }
        if (text.gameObject.activeSelf == false) {
            text.gameObject.SetActive(true);
        }
        icon.sprite = s;
        // A fixed string is wrapped in a function so RefleshText keeps reapplying it.
        getText = () => txt;
        text.text = getText();
    }

    /// <summary>
    /// Text-only overloads hide the icon but leave its sprite as it was.
    /// </summary>
    public void SetText(Func<string> txt) {
        if (icon.gameObject.activeSelf == true) {
            icon.gameObject.SetActive(false);
        }
        if (text.gameObject.activeSelf == false) {
            text.gameObject.SetActive(true);
        }
        getText = txt;
        text.text = getText();
    }

    public void SetText(string txt) {
        if (icon.gameObject.activeSelf == true) {
            icon.gameObject.SetActive(false);
        }
        if (text.gameObject.activeSelf == false) {
            text.gameObject.SetActive(true);
        }
        getText = () => txt;
        text.text = getText();
    }
}
