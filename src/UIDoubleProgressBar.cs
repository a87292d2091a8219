/*
 * Holds pairs of a progress image and its text, and shows or hides the whole bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDoubleProgressBar : MonoBehaviour {
    public Gage[] gages;

    [System.Serializable]
    public struct Gage {
        public Image progress;
        public Text text;
    }

    public void Show(bool value) {
        this.transform.gameObject.SetActive(value);
    }
}
