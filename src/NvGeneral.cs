/*
 * Fills one toast clone and decides when it goes away. Text-only and icon-with-text toasts hide
 * the timer and die after their timeout. Item toasts die after 5 seconds when the item has no
 * duration. Otherwise they show a countdown and are destroyed once the item finishes, or one
 * second after the count reaches zero. isDestroyReserved keeps destruction from being scheduled
 * twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NvGeneral : NvItem
{
	private SfItem		Item;
	private Text		timeProgress;

	public override void StartEx(string text, float timeout)
	{
		// just text
		transform.GetComponentInChildren<Image>().gameObject.SetActive(false);
		transform.GetComponentInChildren<Text>().text = text;
		transform.Find("Time").gameObject.SetActive(false);
		Destroy(transform.gameObject, timeout);
	}

	public override void StartEx(string img, string text, float timeout)
	{
		transform.GetComponentInChildren<Image>().sprite = GARDETRAResources.GetSprite(img);
		transform.GetComponentInChildren<Text>().text = text;
		transform.Find("Time").gameObject.SetActive(false);
		Destroy(transform.gameObject, timeout);
	}

	public override void StartEx(SfItem item)
	{
		transform.GetComponentInChildren<Image>().sprite = GARDETRAResources.GetSprite(item.Data.Icon);
		transform.GetComponentInChildren<Text>().text = item.GetText3();

		if (item.Duration > 0f)
		{
			// timer enable; only a toast with a timer waits for the item to finish, and OnDestroy
			// leaves the event through Item.
			item.onFinish += OnFinishItem;
			Item = item;
			timeProgress = transform.Find("Time").GetComponent<Text>();
		}
		else
		{
			// disable timer
			transform.Find("Time").gameObject.SetActive(false);
			isDestroyReserved = true;
			Destroy(transform.gameObject, 5f);
		}
	}

	void Update()
	{
		if (Item != null)
		{
			int remainTime = 0;
			if (Item.State == SfItem.ItemState.InUse)
				remainTime = Mathf.CeilToInt(Item.Duration - Item.ElapsedTime);
			else
				remainTime = 0;
			// The label is rebuilt only when the whole second changes.
			if (remainTime != prevTime)
			{
				string text;
				if (remainTime > 0)
				{
					text = TimeSpan.FromSeconds(remainTime).ToString();
					if (remainTime < 3600)
						text = text.Substring(3);
				}
				else
					text = string.Empty;
				timeProgress.text = text;
				prevTime = remainTime;
			}

			// Reaching zero stops tracking and unhooks the finish event. The object goes one
			// second later, unless a destroy is already set.
			if (remainTime == 0)
			{
				Item.onFinish -= OnFinishItem;
				Item = null;

				if (!isDestroyReserved)
				{
					isDestroyReserved = true;
					Destroy(transform.gameObject, 1f);
				}
			}
		}
	}

	private bool			isDestroyReserved;
	private int				prevTime;

	void OnDestroy()
	{
		// Unhooks when the toast is destroyed while the item is still running.
		if (Item != null)
			Item.onFinish -= OnFinishItem;
	}

	private void OnFinishItem(SfItem item)
	{
		// An item that finishes removes the toast at once, rather than waiting the one second used
		// by Update.
		item.onFinish -= OnFinishItem;
		Item = null;

		if (!isDestroyReserved)
		{
			isDestroyReserved = true;
			Destroy(transform.gameObject);
		}
	}
}
