/*
 * Runs one tutorial as a chain of steps. StartEx stores the tutorial and enters OnFinishAction,
 * which either ends the run or creates the next action one frame later. Each action's onFinish
 * calls back into OnFinishAction, so the chain advances one step at a time. Popup actions are
 * reused child objects that are only hidden after their step, while other actions are components
 * added here by type name and destroyed afterwards. Ending the run, by completion or OnExit,
 * notifies onCompleted and destroys this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using System;

public class TuTutorial : MonoBehaviour
{
    public GameObject MainFrame;
    public GameObject IntroPopup;
    public GameObject MsgPopup;
    public GameObject caption;
    public GameObject arrow;
    private SfQTutorial tutorial;
    private TuTutorialAction curAction;
    public Action<SfQTutorial> onCompleted;

    void Awake()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        var image = transform.GetComponent<Image>();
        if(image != null)
            image.enabled = false;

        if(IntroPopup != null)
            IntroPopup.SetActive(false);
        if(MsgPopup != null)
            MsgPopup.SetActive(false);
        caption.SetActive(false);

        // Expects a child named "Exit" to be present.
        var text = transform.Find("Exit").GetComponentInChildren<Text>();
        if(text != null)
            text.text = WelteDor.RDStringWord.GetAt(WelteDor.StringWord.ExitTutorial);
    }

    public void StartEx(SfQTutorial t)
    {
        tutorial = t;

        // Passing null skips the delete-and-advance branch, so the first action run is the
        // tutorial's current element.
        OnFinishAction(null);
    }

    TuTutorialAction AddAction(WelteDor.RDQTutorialElement element)
    {
        TuTutorialAction action = null;
        // Popup actions reuse the prefab's own objects, and any other action type is created from
        // its script name.
        switch((WelteDor.TutorialAction)element.Action.Index)
        {
        case WelteDor.TutorialAction.IntroPopup :
            if(IntroPopup != null)
            {
                action = IntroPopup.GetComponent<TuIntroPopup>();
            }
            break;
        case WelteDor.TutorialAction.MsgPopup :
            if(MsgPopup != null )
            {
                action = MsgPopup.GetComponent<TuMsgPopup>();
            }
            break;
        default :
            // Script must be a name Type.GetType can resolve. Unknown names fall back to the base
            // action, whose StartEx only records the background and never finishes by itself.
            var type = Type.GetType(element.Action.Script);
            if(type == null)
                type = typeof(TuTutorialAction);
            action = transform.gameObject.AddComponent(type) as TuTutorialAction;
            break;
        }
        
        // Clears handlers left from an earlier use of a reused popup, so one finish cannot call
        // OnFinishAction twice.
        action.onFinish = null;
        return action;
    }

    void DelAction(TuTutorialAction action)
    {
        // Actions on other objects are the reusable popups and are only hidden, while those on
        // this object were added by AddAction and are removed.
        if(action.transform != transform)
        {
            action.gameObject.SetActive(false);
        }
        else
        {
            Destroy(action);
        }
    }

    public Transform GetButton(string path)
    {
        return MainFrame.transform.Find(path);
    }
    public Transform GetGameObject(string path)
    {
        // The first path segment names a scene root and the rest is searched beneath it, so
        // "Map/Field/Tree" finds root "Map" and then "Field/Tree" under it. Returns null when no
        // root has that name.
        var i = path.IndexOf('/');
        string name = i != -1 ? path.Substring(0, i) : path;
        var rootObjs = SceneManager.GetActiveScene().GetRootGameObjects();
        for(int n = 0;n < rootObjs.Length;n++)
        {
            if(string.Compare(name, rootObjs[n].name) == 0)
            {
                if(i != -1)
                    return rootObjs[n].transform.Find(path.Substring(i + 1));
                else
                    return rootObjs[n].transform;
            }
        }
        return null;
    }


    public void OnExit()
    {
        if(tutorial != null)
        {
            // Ends without Reward, unlike the completion path in OnFinishAction.
            tutorial.Finish();
            if(arrow != null) arrow.SetActive(false);
            if(onCompleted != null)
                onCompleted(tutorial);
        }
        Destroy(transform.gameObject);
    }

    void OnFinishAction(TuTutorialAction handler)
    {
        // A tutorial with no elements is rewarded and ends at once.
        if(tutorial.HasElement == false) // 종료
        {
            if(arrow != null) arrow.SetActive(false);
            tutorial.Reward();
            if(onCompleted != null)
                onCompleted(tutorial);
            Destroy(transform.gameObject);
            return;
        }

        if(curAction != null)
        {
            DelAction(curAction);
            curAction = null;
            // MoveNext advances Current, and false means the step just deleted was the last.
            if(tutorial.MoveNext() == false) // 종료
            {
                if(arrow != null) arrow.SetActive(false);
                tutorial.Reward();
                if(onCompleted != null)
                    onCompleted(tutorial);
                Destroy(transform.gameObject);
                return;
            }
        }

        // The next action is created a frame later, after the Destroy issued above has taken
        // effect at the end of this frame.
        StartCoroutine(NextAction(tutorial)); // for add component
    }

    IEnumerator NextAction(SfQTutorial tutorial)
    {
        yield return null;
        curAction = AddAction(tutorial.Current);
        // AddAction cleared onFinish, so this leaves exactly one handler.
        curAction.onFinish += OnFinishAction;
        curAction.StartEx(tutorial);
    }
}
