/*
 * Shows and hides environment props by item level. Start hides every child of every FieldObjs
 * root, then, for each environment record, finds its item and the root whose name equals the
 * record's Model. The level records that target the same base item, sorted by Level, name a child
 * to show or hide at each level. Those up to the current level are applied at once, and an onLvup
 * handler applies later ones as the item levels up, then triggers LevelUp on every active child.
 * An onEnchant handler triggers Enchant on active children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FieldObjGenerator : MonoBehaviour
{

    public Transform[] FieldObjs;

    private bool started = false;

    // Use this for initialization
    void Start()
    {
        if (!started)
        {
            for (int i = 0; i < FieldObjs.Length; ++i)
            {
                Transform fo = FieldObjs[i];
                for (int j = 0; j < fo.childCount; ++j)
                {
                    fo.GetChild(j).gameObject.SetActive(false);
                }
            }

            int pos = WelteDor.SfRsdData<WelteDor.RDIEnvironment>.GetHeadPosition();
            while (pos > 0)
            {
                WelteDor.RDIEnvironment data = WelteDor.SfRsdData<WelteDor.RDIEnvironment>.GetNext(ref pos);
                InitFieldObj(data);
            }
            started = true;
        }
    }

    /// <summary>
    /// Clears the guard and runs Start again.
    /// </summary>
    void Reflesh()
    {
        started = false;
        Start();
    }

    private void InitFieldObj(WelteDor.RDIEnvironment data)
    {

        SfItem item = SfItemFactory.Find(data);
        if (item != null)
        {
            Transform parent = null;
            for (int i = 0; i < FieldObjs.Length; ++i)
            {
                Transform fo = FieldObjs[i];
                if (data.Model == fo.name)
                {
                    parent = fo;
                    break;
                }
            }

            // A record whose Model matches no root is skipped.
            if(parent == null)
            {
                return;
            }

            // The list and cursor are captured by the onLvup handler and persist between
            // level-ups.
            List<WelteDor.RDLvupFieldObj> fieldObjs = new List<WelteDor.RDLvupFieldObj>();
            // Index of the last applied record; -1 means none has been applied yet.
            int cursor = -1;
            int pos = WelteDor.SfRsdData<WelteDor.RDLvupFieldObj>.GetHeadPosition();
            while (pos > 0)
            {
                WelteDor.RDLvupFieldObj lvupFieldObj = WelteDor.SfRsdData<WelteDor.RDLvupFieldObj>.GetNext(ref pos);
                if (lvupFieldObj.Target.BaseItem.Index == data.BaseItem.Index)
                {
                    fieldObjs.Add(lvupFieldObj);
                }
            }
            // Subtraction sorts ascending by Level, e.g. levels 3, 1, 2 become 1, 2, 3.
            fieldObjs.Sort((WelteDor.RDLvupFieldObj x, WelteDor.RDLvupFieldObj y) => { return x.Level - y.Level; });
            fieldObjs.Sort((WelteDor.RDLvupFieldObj x, WelteDor.RDLvupFieldObj y) => { return x.Level - y.Level; });

            // Example: for item level 2 and record levels 1, 2, 3, records 0 and 1 apply and
            // cursor ends at 1; a level-up to 3 later applies record 2.
            for (int i = cursor + 1; i < fieldObjs.Count; ++i)
            {
                // The list is sorted, so the first record above the level ends the scan.
                if (fieldObjs[i].Level > item.Level)
                    break;

                Transform obj = parent.Find(fieldObjs[i].Obj);
                if (obj != null)
                {
                    // The initial state is set directly, without delays or animation triggers.
                    obj.gameObject.SetActive(!fieldObjs[i].IsHide);
                }
                cursor = i;
            }

            item.onLvup += (SfItem _item) =>
            {
                for (int i = cursor + 1; i < fieldObjs.Count; ++i)
                {
                    if (fieldObjs[i].Level > _item.Level)
                        break;

                    Transform obj = parent.Find(fieldObjs[i].Obj);
                    if (obj != null)
                    {
                        // A delayed record goes to a coroutine and the loop does not wait, so the
                        // cursor advances at once.
                        if (fieldObjs[i].Delay > 0)
                        {
                            StartCoroutine(ActiveObj(obj.gameObject, fieldObjs[i].IsHide, fieldObjs[i].Delay));
                        }
                        else
                        {
                            Animator anim = obj.GetComponent<Animator>();
                            // Hide is triggered before deactivation, and Show only after the
                            // object is active.
                            if (fieldObjs[i].IsHide && anim != null)
                            {
                                anim.SetTrigger("Hide");
                            }
                            obj.gameObject.SetActive(!fieldObjs[i].IsHide);
                            if (!fieldObjs[i].IsHide && anim != null)
                            {
                                anim.SetTrigger("Show");
                            }
                        }
                    }
                    cursor = i;
                }
                // Runs after the records are applied, so newly shown children also get LevelUp.
                for(int i = 0; i < parent.childCount; ++i)
                {
                    Transform tr = parent.GetChild(i);
                    if (tr.gameObject.activeSelf)
                    {
                        Animator anim = tr.GetComponent<Animator>();
                        if (anim != null)
                        {
                            anim.SetTrigger("LevelUp");
                        }
                    }
                }
            };

            item.onEnchant += (SfItem _item) =>
            {
                for(int i = 0; i < parent.childCount; ++i)
                {
                    Transform obj = parent.GetChild(i);
                    if (obj.gameObject.activeSelf)
                    {
                        Animator anim = obj.GetComponent<Animator>();
                        if (anim != null)
                        {
                            anim.SetTrigger("Enchant");
                        }
                    }
                }
            };
        }
    }

    /// <summary>
    /// The Hide trigger is set at once and the object is deactivated only after the delay, so the
    /// hide animation can play in the meantime.
    /// </summary>
    IEnumerator ActiveObj(GameObject obj, bool hide, float delay)
    {
        Animator anim = obj.GetComponent<Animator>();
        if (hide && anim != null)
        {
            anim.SetTrigger("Hide");
        }
        yield return new WaitForSeconds(delay);
        obj.SetActive(!hide);
        if (!hide && anim != null)
        {
            anim.SetTrigger("Show");
        }
    }
}
