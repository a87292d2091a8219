/*
 * Message popup step: it clears its text area, writes the step's JSON content into it, shows
 * itself, and is centred on its parent when first awakened.
 */
using UnityEngine;

public class TuMsgPopup : TuTutorialAction
{
    [SerializeField]
    protected UIMultiText contents;

    private void Awake()
    {
        transform.localPosition = Vector3.zero;
    }

    public override void StartEx(SfQTutorial tutorial)
    {
        contents.RemoveAll();
        var current = tutorial.Current;
        WriteTo(contents, current.Param);
        gameObject.SetActive(true);
    }
}
