/*
 * Shows the jewel and gold balances, playing a "Change" trigger when one rises, and builds one
 * panel per main-menu row by cloning a template child. Start subscribes to the money events,
 * creates the panels and collapses the view to zero height. OnTab picks the shown panel and sets
 * curHeight, an index into heightDelta. The Resizing coroutine then eases the height toward that
 * target and, after a collapse, hides the panel that was open.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using WelteDor;

public class MainView : MonoBehaviour
{
	public Animator jewelAnim;
	public Text Jewel;
	public Animator goldAnim;
	public Text Gold;

	/// <summary>
	/// Starting at int.MaxValue means the first call from Start can never count as a rise, so the
	/// initial fill plays no animation.
	/// </summary>
	private int jewel = int.MaxValue;
	private int gold = int.MaxValue;

	public float[] heightDelta;		// 0 : default height, 1 : expend height
	public float moveSpeed = 30f;

	private ItemView		curView = null;
	private int				curHeight;
	private bool			isResizing;

	void Start()
	{
		GameMoney.onChangedJewel += OnChangedJewel;
		GameMoney.onChangedGold += OnChangedGold;
		OnChangedJewel(GameMoney.Jewel);
		OnChangedGold(GameMoney.Gold);

		if (jewelAnim == null)
			jewelAnim = Jewel.transform.parent.GetComponent<Animator>();
		if (goldAnim == null)
			goldAnim = Gold.transform.parent.GetComponent<Animator>();

		// cloning itemView
		GameObject origin = transform.Find("ItemView").gameObject;
		// The template is deactivated before cloning, so each clone is also created inactive.
		origin.SetActive(false);
		float delay = 0.1f;
		int pos = SfRsdData<RDMainMenu>.GetHeadPosition();
		while (pos > 0)
		{
			RDMainMenu rd = SfRsdData<RDMainMenu>.GetNext(ref pos);
			// Only rows with both Tab and Catalog get a panel. The clone is named after Tab
			// because OnTab finds it by the toggle's name.
			if (!string.IsNullOrEmpty(rd.Tab) && !string.IsNullOrEmpty(rd.Catalog))
			{
				GameObject go = Instantiate(origin);
				go.name = rd.Tab;
				go.transform.SetParent(transform);
				go.transform.localPosition = origin.transform.localPosition;
				go.transform.localScale = Vector3.one;
				(go.transform as RectTransform).offsetMax = (origin.transform as RectTransform).offsetMax;

				// StartEx on each clone runs after the end of the current frame, once Start has
				// finished cloning.
				StartCoroutine(StartItemView(go, delay));
			}
		}
		if (origin != null)
			Destroy(origin);

		// hide at the initial
		RectTransform rectTm = transform as RectTransform;
		rectTm.sizeDelta = new Vector2(rectTm.sizeDelta.x, 0f);
	}

	IEnumerator StartItemView(GameObject obj, float delay)
	{
		yield return new WaitForEndOfFrame();
		obj.GetComponent<ItemView>().StartEx();
	}

	IEnumerator HideAllItemView()
	{
		yield return null;
		for (int i = 0; i < transform.childCount; i++)
		{
			ItemView view = transform.GetChild(i).GetComponent<ItemView>();
			if (view != null)
				view.gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
		// Resetting the flag lets a later OnTab start a fresh resize after this one was cut off.
		isResizing = false;
	}

	IEnumerator Resizing()
	{
		// A second start while one is running exits at once, and the running loop picks up the new
		// curHeight.
		if (isResizing)
			yield break;

		RectTransform rectTm = transform as RectTransform;
		isResizing = true;
		while (enabled)
		{
			// curHeight is reread every frame, so a tab change during the loop retargets it.
			// heightDelta needs entries for indices 0 and 1.
			float targetHeight = heightDelta[curHeight];
			if (targetHeight == rectTm.sizeDelta.y)
				break;
			
			// Each frame closes a fraction of the gap. With moveSpeed 30 at 60 fps the factor is
			// 0.5, so 0 to 400 goes 200, 300, 350 and so on, snapping after about 11 frames once
			// within 0.2.
			float height = Mathf.Lerp(rectTm.sizeDelta.y, targetHeight, Time.deltaTime * moveSpeed);
			if (Mathf.Abs(targetHeight - height) < 0.2f)
				height = targetHeight;
			rectTm.sizeDelta = new Vector2(rectTm.sizeDelta.x, height);
			yield return null;
		}

		// The open panel is hidden only after the collapse has finished, so it stays visible while
		// the view shrinks.
		if (curHeight == 0 && curView != null)
		{
			curView.Hide();
			curView = null;
		}
		isResizing = false;
	}

	public void RefleshText()
	{
	}

	void OnChangedJewel(int value)
	{
		Jewel.text = MyUtils.IntToString(value);
		if (value > jewel && jewelAnim != null)
			jewelAnim.SetTrigger("Change");
		jewel = value;
	}

	void OnChangedGold(int value)
	{
		Gold.text = MyUtils.IntToString(value);
		if (value > gold && goldAnim != null)
			goldAnim.SetTrigger("Change");
		gold = value;
	}

	public void OnTab(UIToggle tab)
	{
		// The toggle must share its name with a cloned child, or Find returns null.
		ItemView itemView = transform.Find(tab.name).GetComponent<ItemView>();

		if (tab.isOn)
		{
			if (curView != null)
				curView.Hide();
			curView = itemView;
			itemView.Show();
			curHeight = 1;
		}
		else
			curHeight = 0;
		StartCoroutine(Resizing());
	}
}
