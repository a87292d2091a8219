/*
 * Starts tutorials as game items appear and runs them one at a time. It hooks every existing and
 * future item from SfItemFactory. A locked item that carries a tutorial gets that tutorial created
 * and unlocked when it reaches level 1. An incomplete tutorial item is queued when already
 * unlocked or when it levels up. The first queued tutorial gets a TuTutorial instance from the
 * prefab, and when that completes it is dequeued and the next one, if any, starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialView : MonoBehaviour
{
    public GameObject tutorialPrefab;
    private List<SfItem> tutorials = new List<SfItem>();

    void Start()
    {
        transform.localScale = Vector3.one;
        var TutorialIntro = GameObject.Find("TutorialIntro");


        var items = SfItemFactory.GetEnumerator();
        while(items.MoveNext())
        {
            OnCreate(items.Current);
        }
        // Subscribed after replaying the existing items, so each item is handled once.
        SfItemFactory.onCreate += OnCreate;
        var pos = WelteDor.SfRsdData<WelteDor.RDQTutorial>.GetHeadPosition();
        // GetNext advances pos, and the loop runs while pos stays positive.
        while(pos > 0)
        {
            var data = WelteDor.SfRsdData<WelteDor.RDQTutorial>.GetNext(ref pos);
            // Stops at the first record whose Tutorial is itself. A locked item for it is
            // unlocked, and otherwise the intro object is hidden.
            if(data.Tutorial == data)
            {
                var item = SfItemFactory.Find(data) as SfQTutorial;
                if(item != null && item.IsLocked)
                {
                    item.Unlock(); // 인트로까지 다 깸
                }
                else
                {
                    if(TutorialIntro != null)
                        TutorialIntro.SetActive(false);
                }
                break;
            }
        }

        // The prefab itself stays hidden; only its instances are shown.
        tutorialPrefab.SetActive(false);
    }

    private void OnCreate(SfItem item)
    {
        if(item.IsLocked && item.Data.Tutorial != null)
        {
            // One-shot, since OnLvup unsubscribes itself.
            item.onLvup += OnLvup;
        }
        // 각 진행중인  튜토리얼 부터 실행
        if(item.Data.Type.Index == (int)WelteDor.ItemType.Tutorial)
        {
            var tu = item as SfQTutorial;
            if(!tu.IsCompleted)
            {
                tu.onLvup += OnTutorial;
                // Unlocked tutorials are queued right away, while locked ones wait for onLvup.
                if(!tu.IsLocked)
                    OnTutorial(item);
            }
        }
    }

    // 새로 생성된 튜토리얼을 처리한다.
    private void OnLvup(SfItem item)
    {
        item.onLvup -= OnLvup;
        if(item.Level == 1 && item.Data.Tutorial != null)
        {
            SfItemFactory.Create(item.Data.Tutorial).Unlock();
        }
    }

    private void OnTutorial(SfItem item)
    {
        item.onLvup -= OnTutorial;
        tutorials.Add(item);
        // Only the first queued tutorial starts here; later ones wait for OnTutorialCompleted.
        if(tutorials.Count == 1)
        {
            var tu = Instantiate(tutorialPrefab).GetComponent<TuTutorial>();
            tu.gameObject.SetActive(true);
            tu.onCompleted += OnTutorialCompleted;
            tu.transform.SetParent(transform);
            tu.transform.localPosition = tutorialPrefab.transform.localPosition;
            (tu.transform as RectTransform).sizeDelta = Vector2.zero;
            tu.transform.localScale = Vector3.one;
            tu.StartEx(item as SfQTutorial);
        }
    }

    private void OnTutorialCompleted(SfQTutorial t)
    {
        for(var n = 0;n < transform.childCount;n++)
        {
            // Hides every child, including the finished instance, which TuTutorial then destroys
            // itself.
            transform.GetChild(n).gameObject.SetActive(false);
        }

        for(var n = 0;n < tutorials.Count;n++)
        {
            // Matched by data index, and only the first matching entry is removed.
            if(tutorials[n].Data.Index == t.Data.Index)
            {
                tutorials.RemoveAt(n);
                break;
            }
        }
        
        if(tutorials.Count > 0)
        {
            var tu = Instantiate(tutorialPrefab).GetComponent<TuTutorial>();
            tu.gameObject.SetActive(true);
            tu.onCompleted += OnTutorialCompleted;
            tu.transform.SetParent(transform);
            tu.transform.localPosition = tutorialPrefab.transform.localPosition;
            (tu.transform as RectTransform).sizeDelta = Vector2.zero;
            tu.transform.localScale = Vector3.one;
            tu.StartEx(tutorials[0] as SfQTutorial);
        }
    }
}
