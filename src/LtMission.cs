/*
 * Lists unlock missions, each with a check mark. StartEx turns the "Content" template into one row
 * per mission, named by mission index so RefleshText and the completion callback can find rows
 * with transform.Find, which means StartEx must run before RefleshText.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LtMission : LtText
{
    List<SfMission> unlockCondition;

    public void StartEx(List<SfMission> _unlockCondition)
    {
        unlockCondition = _unlockCondition;

        Transform content = transform.Find("Content");

        for ( int i = 0; i < unlockCondition.Count; i++ )
        {
            // The template itself becomes the first row, and a copy is made ahead only while
            // another mission follows, so 3 missions give the template plus 2 copies; an empty
            // list leaves the template untouched.
            Transform item = content;
            content = i < unlockCondition.Count - 1 ? Instantiate(item.gameObject).transform : null;
            item.transform.SetParent(transform);
            item.name = unlockCondition[i].Data.Index.ToString();

            Image chk = item.GetComponentInChildren<Image>();
            Text text = item.GetComponentInChildren<Text>();
            SfMission mission = unlockCondition[i];

            if ( mission.IsCompleted() )
            {
                chk.sprite = GARDETRAResources.ChkOn;
            }
            else
            {
                chk.sprite = GARDETRAResources.ChkOff;
                // Only unfinished missions subscribe, and OnMissionCompleted unsubscribes after
                // setting the check, so each completion is handled once.
                mission.onCompleted += OnMissionCompleted;
            }

            text.text = mission.GetText();
        }
    }
    
    public void RefleshText()
    {
        for ( int i = 0; i < unlockCondition.Count; i++ )
        {
            var mission = unlockCondition[i];

            Transform target = transform.Find(mission.Data.Index.ToString());
            target.GetComponentInChildren<Text>().text = mission.GetText();
        }
    }

    void OnMissionCompleted(SfMission m)
    {
        Transform target = transform.Find(m.Data.Index.ToString());
        target.GetComponentInChildren<Image>().sprite = GARDETRAResources.ChkOn;
        m.onCompleted -= OnMissionCompleted;
    }
}
