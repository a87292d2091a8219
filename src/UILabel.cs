/*
 * Label with a background image. Its text comes from a stored function re-read by RefleshText, and
 * Resize fits the image width to the text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UILabel : UIBehaviour {
    public Image image;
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

    public void Resize() {
        // The width becomes the text's preferred width plus 10, with the height unchanged: 120
        // gives 130.
        if (text.preferredWidth + 10 != image.preferredWidth) {
            RectTransform rect = (RectTransform)image.transform;
            rect.sizeDelta = new Vector2(text.preferredWidth + 10, rect.rect.height);
        }
    }
}
