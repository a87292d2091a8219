using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelteDor;

/// <summary>
/// The bar over a locked item row, holding its unlock button (RDIvItem.UnlockBT). With the
/// UnlockByMission style the button takes the row's UnlockCondition missions and unlocks for free
/// once they are all done. A row without an unlock button has no bar; UnlockEmptyButton unlocks
/// its item.
/// </summary>
public class IvLockBar : MonoBehaviour
{
	public Button			UnlockButton;
	
	public Action<bool>		onChangeState;
	public BtnButton		button { get; private set; }
	SfItem					Item;
	
	
	public void StartEx(SfItem item, RDIvItem ivData)
	{
		Item = item;
		
		if(item.IsLocked == false || ivData.UnlockBT == null)
		{
			gameObject.SetActive(false);
			return;
		}
		
		button = UnlockButton.gameObject.AddComponent(BtnButton.GetType(ivData.UnlockBT)) as BtnButton;
		
		if(button is BtnUnlockByMission)
		{
			List<SfMission>	condition = new List<SfMission>();
			foreach(RDMission mission in ivData.UnlockCondition) condition.Add(SfMission.Create(mission));
			
			button.StartEx(condition, ivData.ShowConditionAtButton);
			UnlockButton.onClick.AddListener(()=>{ if(button != null && button.Enabled) Item.Unlock(); });
		}
		else
		{
			button.StartEx(item);
		}
		
		button.SetSound(ivData.UnlockBTSound);
		button.onChangeState += OnButtonChangeState;
		item.onLvup += OnUnlock;
		gameObject.SetActive(true);
	}
	
	
	public void UnlockEmptyButton()
	{
		if(button == null && Item != null && Item.IsLocked) Item.Unlock();
	}
	
	
	void OnUnlock(SfItem item)
	{
		item.onLvup -= OnUnlock;
		button.onChangeState -= OnButtonChangeState;
		Destroy(button);
		button = null;
		gameObject.SetActive(false);
	}
	
	
	void OnButtonChangeState(bool state)
	{
		if(onChangeState != null) onChangeState(state);
	}
}
