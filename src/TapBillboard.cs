/*
 * Shows floating productivity numbers for tap items. Each tap item with ShowProduction gets
 * OnManualTap or OnAutoTap on its onTap event, chosen by its method, and each call shows the last
 * matching Vitalitys productivity on a pooled text object cloned from CBTPrefab. OnTap uses the
 * manual tap item and, on success, plays a click effect at the pointer and a sound. Update keeps
 * this object facing the same way as the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TapBillboard : MonoBehaviour
{

    public GameObject CBTPrefab;
    public ParticleSystem clickEffect;
    public SoundEffect soundEffect;

    public int maxCBTSize = 50;

    private Camera m_Camera;

    private List<GameObject> cbtPools;
    private int curCBT = -1;
    
    // Use this for initialization
    void Start()
    {
        m_Camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        // The prefab is hidden and serves as the template; clones are parented beside it.
        CBTPrefab.SetActive(false);
        cbtPools = new List<GameObject>();

        // Items that already exist are hooked first, then onCreate covers later ones.
        var items = SfItemFactory.GetEnumerator();
        while (items.MoveNext())
        {
            OnCreate(items.Current);
        }

        SfItemFactory.onCreate += OnCreate;
    }

    void OnDestroy()
    {
        // The factory's event is static and the tap items outlive this object, so the handlers
        // Start and OnCreate added are taken off.
        SfItemFactory.onCreate -= OnCreate;
        for (var items = SfItemFactory.GetEnumerator(); items.MoveNext();)
        {
            SfITap tap = items.Current as SfITap;
            if (tap != null)
            {
                tap.onTap -= OnManualTap;
                tap.onTap -= OnAutoTap;
            }
        }
    }

    void OnCreate(SfItem item)
    {
        // Items are matched by type index; for a tap item, the data is read as RDITap.
        if (item.Data.Type.Index == (int)WelteDor.ItemType.Tap)
        {
            WelteDor.RDITap data = item.Data as WelteDor.RDITap;
            if (data.ShowProduction)
            {
                if (data.Method.Index == (int)WelteDor.ProductivityMethod.Manual)
                {
                    (item as SfITap).onTap += OnManualTap;
                }
                else
                {
                    (item as SfITap).onTap += OnAutoTap;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Looks along the camera's forward with the camera's up, so it matches the camera's
        // orientation instead of pointing at the camera's position.
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward, m_Camera.transform.rotation * Vector3.up);
    }

    public void OnManualTap(int tapCount)
    {
        InitCBT("" + MyUtils.DoubleToString(Vitalitys.lastManualProductivity));
    }

    public void OnAutoTap(int tapCount)
    {
        InitCBT("" + MyUtils.DoubleToString(Vitalitys.lastAutoProductivity));
    }


    public void OnTap()
    {
        if (SfITap.Manual != null)
        {
            if (SfITap.Manual.Use() == WelteDor.RetCode.Success)
            {
                ShowClickEffect();
                if (soundEffect != null)
                {
                    soundEffect.PlayOneShot0();
                }
            }
        }
    }

    void ShowClickEffect()
    {
        Vector3 position = Input.mousePosition;
        // The last touch that ended this frame overrides the mouse position.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Ended)
            {
                position = touch.position;
            }
        }
        // z is the effect's depth from the camera, so the world point lands on the effect's plane,
        // as in ElfController.OnHitDarkness.
        Vector3 clickPosition = new Vector3(position.x, position.y, -Camera.main.transform.position.z + clickEffect.transform.position.z);
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(clickPosition);
        clickEffect.transform.position = worldPosition;
        clickEffect.Play();
    }

    void InitCBT(string text)
    {
        if (cbtPools.Count > 0)
        {
            // Round-robin example: with four objects and curCBT 3, the next index is 0.
            curCBT = (++curCBT) % cbtPools.Count;
            GameObject obj = cbtPools[curCBT];
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
                obj.GetComponentInChildren<Text>().text = text;
                Animator anim = obj.GetComponent<Animator>();
                anim.SetTrigger("Tap");
                return;
            }
        }
        // Reached when the pool is empty or the picked object is busy; e.g. an empty pool with
        // curCBT -1 inserts the first clone at 0.
        ++curCBT;
        GameObject newCBT = Instantiate<GameObject>(CBTPrefab);
        newCBT.gameObject.SetActive(true);
        newCBT.transform.SetParent(CBTPrefab.transform.parent);
        newCBT.transform.localPosition = CBTPrefab.transform.localPosition;
        newCBT.transform.localScale = CBTPrefab.transform.localScale;
        newCBT.transform.localRotation = CBTPrefab.transform.localRotation;
        cbtPools.Insert(curCBT, newCBT);
        newCBT.GetComponentInChildren<Text>().text = text;
        Animator animNew = newCBT.GetComponent<Animator>();
        animNew.SetTrigger("Tap");
    }

    /// <summary>
    /// Replays the first pooled object every five seconds from the prefab's transform, so the pool
    /// needs at least one object.
    /// </summary>
    public IEnumerator Loop()
    {
        while (true)
        {
            cbtPools[0].SetActive(true);
            cbtPools[0].transform.localPosition = CBTPrefab.transform.localPosition;
            cbtPools[0].transform.localScale = CBTPrefab.transform.localScale;
            cbtPools[0].transform.localRotation = CBTPrefab.transform.localRotation;
            cbtPools[0].GetComponent<Animator>().SetTrigger("Tap");
            yield return new WaitForSeconds(5.0f);
        }
    }
}
