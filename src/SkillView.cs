/*
 * Builds the quick-skill bar at Start, one slot per quick-skill data row, each with a button
 * component chosen by data and tied to its item's lock and use events. While the internet is
 * unreachable, every skill slot is hidden and the state bar is shown instead.
 */
using UnityEngine;
using System;
using WelteDor;
using UnityEngine.UI;

public class SkillView : MonoBehaviour
{
    #region 기본

    public GameObject internetStateBar;
    public float slotDistance = 100.0f;

    void Awake()
    {
        GameObject prefab = transform.Find("Skill").gameObject;
    }

    void Start()
    {
        var prefab = transform.Find("Skill").gameObject;
        var pos = prefab.transform.localPosition;

        int slot = 0;

        // Iterates the data by position: GetNext returns the row and advances next, and the loop
        // ends once next is no longer positive.
        for ( int next = SfRsdData<RDIvQuickSkill>.GetHeadPosition(); next > 0; )
        {
            var targetData = SfRsdData<RDIvQuickSkill>.GetNext(ref next);

            // The template becomes the first slot and a copy is made only when another row
            // follows; slots are placed from the template's position in slotDistance steps, e.g. x
            // 0, 100, 200 with the default.
            GameObject slotPrefab = prefab;
            prefab = next > 0 ? Instantiate(prefab) : null;

            slotPrefab.name = "Skill" + targetData.Index;

            SfItem item = SfItemFactory.Create(targetData.Item);

            // The button component type is named in data; a name that resolves to no type falls
            // back to BtnButton.
            Type type = Type.GetType(targetData.ActionBT.Script);

            if ( type == null )
                type = Type.GetType("BtnButton");

            BtnButton btn = slotPrefab.AddComponent(type) as BtnButton;

            btn.StartEx( item );
            btn.SetSound( targetData.ActionBTSound );

            // 해금 아이템은 잠김 해제까지 버튼을 비활성화했다가 활성화해준다
            if ( item.IsLocked )
            {
                btn.GetComponent<UIItemButton>().interactable = false;

                // The handler is declared before it is assigned so it can unsubscribe itself,
                // enabling the button only on the first level-up.
                Action<SfItem> OnLvup = null;
                OnLvup = (SfItem _item) =>
                {
                    _item.onLvup -= OnLvup;

                    btn.GetComponent<UIItemButton>().interactable = true;
                };

                item.onLvup += OnLvup;
            }

            item.onUse += ( SfItem _item ) =>
            {
                btn.CheckCooldownTimeAndDuration();
            };

            slotPrefab.transform.SetParent(transform);
            slotPrefab.transform.localPosition = pos;
            slotPrefab.transform.localScale = Vector3.one;
            pos.x += slotDistance;
            slot++;
        }

        // Moving the bar to the last place lets OnInternetReachability treat every child but the
        // last as a skill slot; the direct call after subscribing applies the current state
        // without waiting for a change.
        if ( internetStateBar != null )
        {
            internetStateBar.transform.SetAsLastSibling();
        }

        GARDETRAApplication.onInternetReachability += new Action<bool>(OnInternetReachability);
        OnInternetReachability(GARDETRAApplication.internetReachability);
    }

    private void OnDestroy()
    {
        // A new delegate for the same method and target compares equal, so this removes the one
        // added in Start.
        GARDETRAApplication.onInternetReachability -= new Action<bool>(OnInternetReachability);
    }

    private void OnInternetReachability(bool reachable)
    {
        if ( reachable )
        {
            if ( internetStateBar != null )
            {
                internetStateBar.SetActive(false);

                // Slots are toggled only when internetStateBar is assigned.
                int childCount = transform.childCount - 1;

                for ( int i = 0; i < childCount; i++ )
                {
                    transform.GetChild(i).gameObject.SetActive((true));
                }
            }
        }
        else
        {
            if ( internetStateBar != null )
            {
                internetStateBar.SetActive(true);

                int childCount = transform.childCount - 1;
                
                for (int i = 0; i < childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    public void RefleshText()
    {

    }
    #endregion
}
