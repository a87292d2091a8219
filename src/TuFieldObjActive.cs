/*
 * Tutorial step that shows or hides scene objects named in the step's JSON, fires an optional
 * animator trigger on each object it turns on, and finishes after an optional delay. "content"
 * holds either one {path, on} object or an array of them, and each path is resolved through
 * TuTutorial.GetGameObject. Without a non-negative "delay", the step never calls Finish itself.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.SceneManagement;
using System.Collections;

public class TuFieldObjActive : TuTutorialAction
{
    private SfQTutorial Tutorial;

    public override void StartEx(SfQTutorial tutorial)
    {
        var tu = transform.GetComponent<TuTutorial>();
        Tutorial = tutorial;
        // -1 means no automatic finish, and it stays so when Param is not a JSON object.
        var delay = -1f;

        var current = tutorial.Current;
        var json = JSON.Parse(current.Param) as JSONClass;
        if(json != null)
        {
            JSONNode node = json["anim"] as JSONData;
            // One trigger name applies to every object switched on in this step.
            var anim = node != null ? node.Value : string.Empty;
            node = json["content"];
            if(node != null)
            {
                if(node as JSONClass != null)
                {
                    var content = node as JSONClass;
                    node = content["path"] as JSONData;
                    var path = node != null ? node.Value : string.Empty;
                    node = content["on"] as JSONData;
                    // A missing "on" defaults to true, so giving only a path shows that object.
                    var on = node != null ? node.AsBool : true;
                    var go = tu.GetGameObject(path);
                    if(go != null)
                    {
                        go.gameObject.SetActive(on);
                        if(on && !string.IsNullOrEmpty(anim))
                        {
                            var animator = go.GetComponent<Animator>();
                            if(animator != null)
                                animator.SetTrigger(anim);
                        }
                    }
                    else
                    {
                        Debug.Log(path.ToString() + "fail");
                    }
                }
                else if(node as JSONArray != null)
                {
                    var children = node as JSONArray;
                    for(int i = 0;i < children.Count;i++)
                    {
                        var content = children[i] as JSONClass;
                        node = content["path"] as JSONData;
                        var path = node != null ? node.Value : string.Empty;
                        node = content["on"] as JSONData;
                        var on = node != null ? node.AsBool : true;
                        // Unlike the single-object branch, an unresolved path in the array is
                        // skipped without logging.
                        var go = tu.GetGameObject(path);
                        if(go != null)
                        {
                            go.gameObject.SetActive(on);
                            if(on && !string.IsNullOrEmpty(anim))
                            {
                                var animator = go.GetComponent<Animator>();
                                if(animator != null)
                                    animator.SetTrigger(anim);
                            }
                        }
                    }
                }
            }
            node = json["delay"] as JSONData;
            // 0 finishes on the next frame and a positive value waits that many seconds, e.g. 1.5.
            delay = node != null ? node.AsFloat : -1f;
        }
        if(delay >= 0f) StartCoroutine(Next(delay));
    }

    IEnumerator Next(float delay)
    {
        // Even a zero delay waits one frame, so Finish runs after StartEx has returned.
        if(delay > 0f)
            yield return new WaitForSeconds(delay);
        else
            yield return null;
        Finish();
    }
}
