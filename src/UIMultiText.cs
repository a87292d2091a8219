/*
 * Vertical list of rows, each cloned from ElementPrefab and holding an icon image and a UIText.
 * The texts list keeps each row's text in creation order, and the index-based members read it. The
 * row root is found as the text's parent, so the prefab must keep the UIText directly under its
 * root. Rows are added with or without an icon or text, updated by index through Set, and removed
 * one at a time or all at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMultiText : VerticalLayoutGroup
{
	public GameObject ElementPrefab;
	
	private List<UIText> texts;

    // テキストの取得
    public UIText GetText(int index) {
        // An index at or past the count, or no rows yet, gives null; the indexer below throws
        // instead.
        if (texts == null || texts.Count <= index)
            return null;
        return texts[index];
    }

    // テキストの取得
    public UIText this[int index] {
        get {
            return texts[index];
        }
    }
    
    /// <summary>
    /// Shared row creation: it makes the list on first use, clones the prefab under this layout and
    /// resets its scale to one, because SetParent keeps the world scale by default.
    /// </summary>
    protected GameObject Add() {
        if(texts == null) {
            texts = new List<UIText>();
        }
        
        // 複製
        GameObject newGo = GameObject.Instantiate(ElementPrefab);
        newGo.transform.SetParent(transform);
        newGo.transform.localScale = Vector3.one;

        return newGo;
    }
    
    // テキストを追加
    public UIText Add(Sprite icon) {
        GameObject newGo = Add();
        
        Image image = newGo.GetComponentInChildren<Image>(true);
        image.sprite = icon;

        UIText newText = newGo.GetComponentInChildren<UIText>(true);
        newText.gameObject.SetActive(false);
        
        texts.Add(newText);
        
        return newText;
    }

    
    // テキストを追加
    public UIText Add(System.Func<string> text) {
        GameObject newGo = Add();
        
        Image image = newGo.GetComponentInChildren<Image>(true);
        image.gameObject.SetActive(false);
        
        UIText newText = newGo.GetComponentInChildren<UIText>(true);
        newText.SetText(text);
        
        texts.Add(newText);
        
        return newText;
    }
    
    /// <summary>
    /// A null icon hides the image, and a null function leaves the prefab's own text.
    /// </summary>
    public UIText Add(Sprite icon, System.Func<string> text) {
        GameObject newGo = Add();

        Image image = newGo.GetComponentInChildren<Image>(true);
        if (icon != null) {
            image.sprite = icon;
        }
        else {
            image.gameObject.SetActive(false);
        }

        UIText newText = newGo.GetComponentInChildren<UIText>(true);
        if (text != null) {
            newText.SetText(text);
        }

        texts.Add(newText);
        
        return newText;
    }

    
    // テキストを追加
    public UIText Add(string text) {
        GameObject newGo = Add();
        
        Image image = newGo.GetComponentInChildren<Image>(true);
        image.gameObject.SetActive(false);
        
        UIText newText = newGo.GetComponentInChildren<UIText>(true);
        newText.text = text;
        
        texts.Add(newText);
        
        return newText;
    }
    
    public UIText Add(Sprite icon, string text) {
        GameObject newGo = Add();

        Image image = newGo.GetComponentInChildren<Image>(true);
        if (icon != null) {
            image.sprite = icon;
        }
        else {
            image.gameObject.SetActive(false);
        }
        
        UIText newText = newGo.GetComponentInChildren<UIText>(true);
        newText.text = text;

        texts.Add(newText);
        
        return newText;
    }
    
    /// <summary>
    /// Updates the row at index, or appends a new row when the index is beyond the list. The image
    /// is reactivated when an icon is given because an earlier call may have hidden it. A function
    /// stored by an earlier SetText remains and would replace this text on RefleshText.
    /// </summary>
    public UIText Set(int index, Sprite icon, string text)
    {
        if (GetText(index) == null)
            return Add(icon, text);
            
        GameObject itemLine = GetText(index).transform.parent.gameObject;
        
        Image image = itemLine.GetComponentInChildren<Image>(true);
        if (icon != null) {
            image.sprite = icon;
            image.gameObject.SetActive(true);
        }
        else {
            image.gameObject.SetActive(false);
        }
        
        UIText newText = itemLine.GetComponentInChildren<UIText>(true);
        newText.text = text;

        return newText;
    }
    
	/// <summary>
	/// An index at or past the count is ignored. Destroy takes effect at the end of the frame, but
	/// the list shrinks at once, so later rows move down one index.
	/// </summary>
	public void RemoveAt(int index) {
        if (texts.Count > index) {
            UIText remove = texts[index];
            texts.RemoveAt(index);
            GameObject.Destroy(remove.transform.parent.gameObject);
        }
	}
	
	// 削除
	public void RemoveAll() {
        // Destroys every child, including any not added through Add, walking from the last index
        // down; the list is then emptied.
        for (int i = transform.childCount - 1; i >= 0; --i) {
            Transform child = transform.GetChild(i);
            GameObject.Destroy(child.gameObject);
        }
		if(texts != null) {
	        texts.Clear();
		}
	}
}
