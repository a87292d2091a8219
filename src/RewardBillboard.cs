/*
 * Shows reward notices near a caught object. OnShow moves this object to the given transform and
 * adds one billboard per reward, showDistance seconds apart, each filled with the item's icon and
 * text and playing EventNotify. Billboards come from a pool of this object's children, taken
 * round-robin and reused when inactive; otherwise a new one is made from the prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RewardBillboard : MonoBehaviour {
    public GameObject billboardPrefab;
    public float showDistance = 0.2f;

    private Camera cam;
    private int billboardIndex = -1;
    /// <summary>
    /// Starts with this object's existing children, which Start deactivates.
    /// </summary>
    private List<GameObject> freeBillboards;

    // Use this for initialization
    void Start () {
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        freeBillboards = new List<GameObject>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject obj = transform.GetChild(i).gameObject;
            obj.SetActive(false);
            freeBillboards.Add(obj);
        }
        
    }

    public void OnShow(Transform parent, SfItem[] rewards)
    {
        StartCoroutine(ShowStart(parent, rewards));
    }

    IEnumerator ShowStart(Transform parent, SfItem[] rewards)
    {
        transform.position = parent.position;
        for (int i = 0; i < rewards.Length; ++i)
        {
            AddBillboard(rewards[i]);
            yield return new WaitForSeconds(showDistance);
        }
    }

    void AddBillboard(SfItem item)
    {
        GameObject obj = null;
        if (freeBillboards.Count > 0)
        {
            // Round-robin example: with three billboards and index 2, the next index is 0.
            billboardIndex = (++billboardIndex) % freeBillboards.Count;
            obj = freeBillboards[billboardIndex];
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
            }
            else
            {
                obj = null;
            }
        }

        // 남는 빌보드 오브젝트가 없다(동시에 모두 돌고 있다.)면 새로 만든다.
        if(obj == null)
        {
            // Example: if index 0 is busy, the new billboard is inserted at index 1, so the pool
            // grows by one and the round-robin continues after it.
            ++billboardIndex;
            obj = Instantiate<GameObject>(billboardPrefab);
            obj.transform.SetParent(this.transform);
            obj.transform.localPosition = this.billboardPrefab.transform.localPosition;
            obj.transform.localScale = this.billboardPrefab.transform.localScale;
            freeBillboards.Insert(billboardIndex, obj);
        }
        
        // Each billboard needs children named Image and Text.
        obj.transform.Find("Image").GetComponent<Image>().sprite = GARDETRAResources.GetSprite(item.Data.Icon);
        obj.transform.Find("Text").GetComponent<Text>().text = item.GetText(SfItem.ItemTextStyle.IvItem);
        obj.gameObject.SetActive(true);
        StartCoroutine(HideBillboard(obj));
    }

    public IEnumerator HideBillboard(GameObject board)
    {
        Animator anim = board.GetComponent<Animator>();
        anim.Play("EventNotify", -1, 0);
        AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
        // Waits for the length of the state that is current right after Play.
        yield return new WaitForSeconds(state.length);
    }
}
