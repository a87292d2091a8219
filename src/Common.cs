/*
 * Holds template UI objects under one hidden object and hands out copies. Awake records the
 * component in a static field and finds six children by name, and Start deactivates the object.
 * Each static Clone method instantiates one template with no parent, so callers must place the
 * copy themselves. Calls made before Awake has run find no instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Common : MonoBehaviour {

    /// <summary>
    /// Whichever Common runs Awake last is the one every clone method reads from.
    /// </summary>
    static Common Instance;

    private GameObject Tip;
    private GameObject ivItemBar;
    private GameObject Badge0;
    private GameObject Badge1;
    private GameObject LvGage;
    private GameObject GiftButton;

    void Awake()
    {
        Instance = this;
        // Each lookup expects a direct child of exactly this name; a missing one throws here.
        Tip = transform.Find("Tip").gameObject;
        ivItemBar = transform.Find("IvItemBar").gameObject;
        Badge0 = transform.Find("Badge0").gameObject;
        Badge1 = transform.Find("Badge1").gameObject;
        LvGage = transform.Find("LvGage").gameObject;
        GiftButton = transform.Find("GiftButton").gameObject;
    }
	// Use this for initialization
	void Start () {
        gameObject.SetActive(false);
    }

    public static GameObject CloneIvLockBar()
    {
        return Object.Instantiate(Instance.ivItemBar);
    }
    public static GameObject CloneTip()
    {
        return Object.Instantiate(Instance.Tip);
    }
    public static GameObject CloneBadge0()
    {
        return Object.Instantiate(Instance.Badge0);
    }
    public static GameObject CloneBadge1()
    {
        return Object.Instantiate(Instance.Badge1);
    }
    public static GameObject CloneLvGage()
    {
        return Object.Instantiate(Instance.LvGage);
    }

    public static GameObject CloneGiftButton()
    {
        return Object.Instantiate(Instance.GiftButton);
    }
}
