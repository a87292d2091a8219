/*
 * Intro popup step that clears its text area, fills it from the step's JSON, shows itself and
 * fades in each time it is enabled. Pages advance and the step ends through the inherited Finish.
 */
using UnityEngine;
using System.Collections;

public class TuIntroPopup : TuTutorialAction
{
    [SerializeField]
    protected UIMultiText contents;

    private void Awake()
    {
        // Centres the popup on its parent wherever the prefab placed it.
        transform.localPosition = Vector3.zero;
    }

    public override void StartEx(SfQTutorial tutorial)
    {
        contents.RemoveAll();
        var current = tutorial.Current;
        WriteTo(contents, current.Param);
        gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        var cg = GetComponent<CanvasGroup>();
        if( cg != null)
        {
            cg.alpha = 0;
            while( cg.alpha < 1)
            {
                // Adds 0.05 per frame, so the fade from 0 to 1 takes about 20 frames.
                cg.alpha += 0.05f;
                yield return null;
            }
        }
    }
}
