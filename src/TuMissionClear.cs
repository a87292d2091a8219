/*
 * Step that waits for the tutorial's mission to complete, meanwhile showing a caption with the
 * mission icon, text and live progress. The mission's onCompleted event hides the caption and
 * finishes the step, while an absent or already completed mission finishes at once. The handler is
 * removed on completion and again on destroy, so a destroyed component is not called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TuMissionClear : TuTutorialAction
{
    private SfQTutorial Tutorial;

    public override void StartEx(SfQTutorial tutorial)
    {
        var tu = transform.GetComponent<TuTutorial>();
        Tutorial = tutorial;
        if(tutorial.Mission != null && !tutorial.Mission.IsCompleted())
        {
            tutorial.Mission.onCompleted += OnMissionClear;
            tu.caption.SetActive(true);
            // Caption children are looked up by the names "Image", "Context", "Text1" and "Text2",
            // so the prefab must keep them.
            tu.caption.transform.Find("Image").GetComponent<Image>().sprite = GARDETRAResources.GetSprite(tutorial.Data.Icon);

            var Context = tu.caption.transform.Find("Context");
            var Text1 = Context.Find("Text1").GetComponent<UIText>();
            Text1.SetText(() => {return tutorial.GetText2(SfItem.ItemTextStyle.IvItem);});

            StartCoroutine(CheckMission(tutorial));
        }
        else
        {
            Finish();
        }
    }

    void OnDestroy()
    {
        if(Tutorial != null && Tutorial.Mission != null)
        {
            Tutorial.Mission.onCompleted -= OnMissionClear;
        }
    }

    void OnEnable()
    {
        if(Tutorial != null )
        {
            // Deactivating the object stops its coroutines, so the progress loop restarts here
            // after re-enable.
            StartCoroutine(CheckMission(Tutorial));
        }
    }

    IEnumerator CheckMission(SfQTutorial tutorial)
    {
        if(tutorial.Mission != null)
        {
            var tu = transform.GetComponent<TuTutorial>();
            var Context = tu.caption.transform.Find("Context");
            var Text2 = Context.Find("Text2").GetComponent<UIText>();
            var fill = 0f;
            // GetProgress writes the completion fraction into fill, and the text is refreshed
            // every frame until the fraction reaches 1.
            while(fill < 1)
            {
                Text2.text = tutorial.Mission.GetProgress(ref fill);
                yield return null;
            }
        }
    }

    void OnMissionClear(SfMission mission)
    {
        mission.onCompleted -= OnMissionClear;
        var tu = transform.GetComponent<TuTutorial>();
        tu.caption.SetActive(false);
        Finish();
    }

}
