/*
 * Puts toast notifications on screen by cloning a hidden Content template under this object. A
 * static Instance set in Awake lets Add post plain text from anywhere. Start walks the items
 * already created and then listens for new ones. For each item it hooks enchant and use events
 * when the item's data asks for notices. Use toasts get their component type from a name stored on
 * the item type.
 */
using UnityEngine;
using UnityEngine.UI;
using WelteDor;

public class NotifyView : MonoBehaviour
{
	public Transform	Content;

	private static NotifyView Instance;

	void Awake()
	{
		// Add and the item handlers read Instance, so Awake must run before any toast is posted.
		Instance = this;
		if (Content == null)
			Content = transform.Find("Content").transform;
		Content.gameObject.SetActive(false);
	}

	void Start()
	{
        // Existing items are handled first, then onCreate covers items made later.
        for (var item = SfItemFactory.GetEnumerator(); item.MoveNext();)
            OnCreate(item.Current);
        SfItemFactory.onCreate += OnCreate;
	}

	void OnDestroy()
	{
		SfItemFactory.onCreate -= OnCreate;
	}

	void Reflesh()
	{
		Start();
	}

	public static void Add(string text, float timeout = 5f)
	{
		if (Instance != null)
		{
			Transform tm = Instantiate(Instance.Content).transform;
			tm.gameObject.SetActive(true);
			NvGeneral nv = tm.gameObject.AddComponent<NvGeneral>();
			nv.StartEx(text, timeout);
			tm.SetParent(Instance.transform);
			tm.localScale = Vector3.one;
		}
	}

	void OnCreate(SfItem item)
	{
		if (item.Data.BaseItem.EnchantNotify != null)
			item.onEnchant += OnEnchantItem;

		if (item.Data.Notify != null)
		{
			// Only items whose notify data includes a use-type button get use toasts.
			if (item.Data.Notify.Has((int)ButtonStyle.Use) || item.Data.Notify.Has((int)ButtonStyle.UseByGameMoney) || item.Data.Notify.Has((int)ButtonStyle.UseByAds) || item.Data.Notify.Has((int)ButtonStyle.UseByVitality))
			{
				// An item already in use when seen shows its toast now, since its use event has
				// already passed.
				if (item.State == SfItem.ItemState.InUse)
					OnUseItem(item);
				item.onUse += OnUseItem;
			}
		}
	}

	void OnEnchantItem(SfItem item)
	{
		string scriptName = "NvGeneral";
		System.Type scriptType = System.Type.GetType(scriptName);
		if (scriptType == null)
			return;


		Transform tm = Instantiate(Instance.Content).transform;
		tm.gameObject.SetActive(true);
		// NvGeneral's three-argument StartEx shows the item icon with the enchant text for 5
		// seconds.
		NvItem nv = tm.gameObject.AddComponent(scriptType) as NvItem;
		nv.StartEx(item.Data.Icon, item.Data.BaseItem.EnchantNotify.ToString(), 5f);
		tm.SetParent(Instance.transform);
		tm.localScale = Vector3.one;
	}

	void OnUseItem(SfItem item)
	{
		// The name goes to Type.GetType without an assembly, so the type must be found by that
		// plain name; if it is not found, no toast appears.
		string scriptName = item.Data.BaseItem.Type.NotifyScript;
		if (string.IsNullOrEmpty(scriptName))
			scriptName = "NvGeneral";
		System.Type scriptType = System.Type.GetType(scriptName);
		if (scriptType == null)
			return;

		Transform tm = Instantiate(Instance.Content).transform;
		tm.gameObject.SetActive(true);
		NvItem nv = tm.gameObject.AddComponent(scriptType) as NvItem;
		nv.StartEx(item);
		// The clone is parented after setup, and its scale is reset to one afterwards.
		tm.SetParent(Instance.transform);
		tm.localScale = Vector3.one;
	}
}
