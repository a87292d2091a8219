/*
 * Builds one main-menu tab from the RDMainMenu row whose Tab equals this object's name. It turns
 * that row's catalog table into rows cloned from an Achievement or Item template, counts enabled
 * reward or lock buttons as notifications, and hides buttons that don't apply to the catalog. It
 * also keeps a sorted list of level-up steps, with the chosen index saved in PlayerPrefs under
 * curLvupScale. Changing the step fires onChangeLvupScale, which each item row listens to. StartEx
 * runs only once, so it can be called before Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using WelteDor;

public class ItemView : MonoBehaviour
{
	SfRsdTable	catalog;
	
	public Transform	content;
	public Transform	BtnShowInven;
	public Transform	BtnLvupScale;
	
	public int[]	LvupScale;
	int				curLvupScale;


	/// <summary>
	/// Backing count of enabled buttons. The setter raises onNotification only when the value
	/// actually changes.
	/// </summary>
	int				_notifications;
	public event Action<ItemView> onNotification;
	public int notifications
	{
		get{ return _notifications; }
		private set
		{
			if(_notifications != value)
			{
				_notifications = value;
				if(onNotification != null) onNotification(this);
			}
		}
	}
	
	public UnityEvent	onChangeNotify;
	public UnityEvent	onChangeLvupScale;
	
	bool	isStarted;
	
	void Awake()
	{
		// Stores 0 on first run so that GetInt always reads a stored value.
		if(PlayerPrefs.HasKey("curLvupScale") == false)
		{
			PlayerPrefs.SetInt("curLvupScale", 0);
		}
		
		curLvupScale = PlayerPrefs.GetInt("curLvupScale");
	}
	
	
	void Start()
	{
		StartEx();
	}
	
	
	public void StartEx()
	{
		if(isStarted == false)
		{
			if(LvupScale == null || LvupScale.Length == 0)
			{
				LvupScale = new int [] {1};
			}
			else
			{
				// Sorts the steps in ascending order with a pairwise exchange, ranking zero and
				// negative entries as int.MaxValue so that they end up last. It then forces the
				// first step to 1, so {5, -1, 1, 10} becomes {1, 5, 10, -1}.
				for(int i=0; i<LvupScale.Length-1; ++i)
				{
					for(int j=i+1; j<LvupScale.Length; ++j)
					{
						int	left = LvupScale[i] > 0 ? LvupScale[i] : int.MaxValue;
						int right = LvupScale[j] > 0 ? LvupScale[j] : int.MaxValue;
						
						if(left > right)
						{
							int	temp = LvupScale[i];
							LvupScale[i] = LvupScale[j];
							LvupScale[j] = temp;
						}
					}
				}
				
				if(LvupScale[0] != 1) LvupScale[0] = 1;
			}
			
			string	tab = this.name;
			int		pos = SfRsdData<RDMainMenu>.GetHeadPosition();
			
			while(pos > 0)
			{
				RDMainMenu	data = SfRsdData<RDMainMenu>.GetNext(ref pos);
			
				// Only the first row matching this tab is used, and the loop breaks after it.
				if(tab == data.Tab )
				{
					content.Find("SkillView").gameObject.SetActive(data.IncludeQuickSlot);
				
					Transform	child = content.Find("Item");
				
					// Both templates start hidden. Each row is activated only if its entry isn't
					// marked Hide.
					if(child != null)
						child.gameObject.SetActive(false);
				
					child = content.Find("Achievement");
				
					if(child != null)
						child.gameObject.SetActive(false);
				
					catalog = SfRsdTable.GetTable(data.Catalog);
				
					if(catalog != null && catalog.GetCount() > 0)
					{
						if(catalog.Name == "RDIvAchievement")
						{
							GameObject	src = content.Find("Achievement").gameObject;
							int			p = catalog.GetHeadPosition();
							
							while(p > 0)
							{
								RDIvItem	iv = catalog.GetNext(ref p) as RDIvItem;
								
								if(iv != null )
								{
									GameObject	origin = src;
									// Each row takes the current template and clones a fresh one
									// for the next row only while entries remain. The last row
									// therefore reuses the template itself.
									src = p > 0 ? GameObject.Instantiate(src) : null;
									origin.name = "Item" + iv.Index;
									
									IvAchievement	item = origin.GetComponentInChildren<IvAchievement>();
									
									if(item != null)
									{
										item.StartEx(iv);
										if(iv.Hide == false) origin.SetActive(true);
											
										BtnButton	button = item.GetButton();
										if(button != null)
										{
											if(button.Enabled == true)
											{
												// A button that is already enabled counts now. Later
												// state changes from the row add or remove one.
												notifications++;
											}
										
											item.onChangeState += (bool state)=>
											{
												if(state == true)
												{
													notifications++;
												}
												else
												{
													notifications--;
												}
											};
										}
									}
									
									origin.transform.SetParent(content);
									origin.transform.localScale = Vector3.one;
								}
							}
						}
						else
						{
							GameObject	src = content.Find("Item").gameObject;;
							int			p = catalog.GetHeadPosition();
							
							while(p > 0)
							{
								RDIvItem	iv = catalog.GetNext(ref p) as RDIvItem;
								
								if(iv != null)
								{
									RDIEnvironment	env = iv.Item as RDIEnvironment;
									// Environment items receive the sorted steps before their row
									// starts.
									if(env != null) env.InitLvupScale(LvupScale);
									
									GameObject		origin = src;
									src = p > 0 ? GameObject.Instantiate(src) : null;
									origin.name = "Item" + iv.Index;
									
									IvItem			item = origin.GetComponentInChildren<IvItem>();
									
									if(item != null)
									{
										item.StartEx(iv);
										
										if(iv.Hide == false) origin.SetActive(true);
										
										BtnButton	bt = item.GetLockButton();
										if(bt != null)
										{
											if(bt.Enabled == true)
											{
												notifications++;
											}
										
											item.lockBar.onChangeState += (bool state)=>
											{
												if(state == true)
												{
													notifications++;
												}
												else
												{
													notifications--;
												}
											};
										
											// OnUnlock lowers the count once when this item levels
											// up, then unsubscribes.
											item.Item.onLvup += OnUnlock;
										}
										
										// Each row is given the step value at the current index
										// whenever the step changes.
										onChangeLvupScale.AddListener(
											()=>
											{
												item.OnChangeLvupScale(LvupScale[curLvupScale]);
											});
									}
									
									origin.transform.SetParent(content);
									origin.transform.localScale = Vector3.one;
								}
							}
						}
					
						// The table name decides which buttons hide. The inventory button hides
						// for skill, environment, shop and achievement tables, and the step button
						// hides for creature, shop and achievement tables.
						if(catalog.Name == "RDIvSkill" || catalog.Name == "RDIvEnvironment" || catalog.Name == "RDIvShop" || catalog.Name == "RDIvAchievement")
						{
							BtnShowInven.gameObject.SetActive(false);
						}
						
						if(catalog.Name == "RDIvCreature" || catalog.Name == "RDIvShop" || catalog.Name == "RDIvAchievement")
						{
							BtnLvupScale.gameObject.SetActive(false);
						}
					}
					
					break;
				}
			}
			
			if(LvupScale.Length > 0)
			{
				// The saved index is shared by all tabs, so it is kept within this tab's steps.
				curLvupScale = PlayerPrefs.GetInt("curLvupScale") % LvupScale.Length;
				BtnLvupScale.GetComponentInChildren<Text>().text = RDStringWord.GetAt(StringWord.Lvup) + "\n+" + LvupScale[curLvupScale];
			}
			
			if(onChangeLvupScale != null) onChangeLvupScale.Invoke();
			
			RefleshText();
			
			isStarted = true;
		}
	}
	
	
	/// <summary>
	/// Recounts from scratch, adding one for each child row whose lock button is enabled.
	/// </summary>
	void OnChangeLockButtonState()
	{
		int	amount = 0;
		
		for(int i=0, child_count=content.childCount; i<child_count; ++i)
		{
			IvItem	item = content.GetChild(i).GetComponentInChildren<IvItem>();
			
			if(item != null)
			{
				BtnButton	button = item.GetLockButton();
				if(button != null && button.Enabled == true) ++amount;
			}
		}
		
		notifications = amount;
	}
	
	
	public void RefleshText()
	{
		BtnShowInven.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.CreatureManagement).ToString();
		
		if(LvupScale.Length > 0)
		{
			int	scale = LvupScale[curLvupScale];
			
			// Negative steps, which sort last, show the Max word instead of a +number.
			if(scale >= 0)
			{
				BtnLvupScale.GetComponentInChildren<Text>().text = RDStringWord.GetAt(StringWord.Lvup) + "\n+" + scale;
			}
			else
			{
				BtnLvupScale.GetComponentInChildren<Text>().text = RDStringWord.GetAt(StringWord.Lvup) + "\n" + SfRsdData<RDStringWord>.GetAt((int)StringWord.Max).ToString();
			}
		}
	}
	
	
	public void Show()
	{
		this.transform.gameObject.SetActive(true);
		
		// With a saved index of 3 and two steps here, 3 % 2 selects index 1.
		curLvupScale = PlayerPrefs.GetInt("curLvupScale") % LvupScale.Length;
		
		if(onChangeLvupScale != null) onChangeLvupScale.Invoke();
		
		RefleshText();
		
		// Only the tab named Tab4 asks each row's lock bar to unlock empty buttons when shown.
		if(string.Compare(this.name, "Tab4") == 0)
		{
			int		child_count = content.childCount;
			
			for(int i=0; i<child_count; ++i)
			{
				IvItem	item = content.GetChild(i).GetComponentInChildren<IvItem>();
				
				if(item != null && item.lockBar != null)
				{
					item.lockBar.UnlockEmptyButton();
				}
			}
		}
	}
	
	
	public void Hide()
	{
		this.transform.gameObject.SetActive(false);
	}
	
	
	void OnUnlock(SfItem item)
	{
		item.onLvup -= OnUnlock;
		--notifications;
	}
	
	
	/// <summary>
	/// Moves to the next step and wraps around, so with three steps index 2 returns to 0. The index
	/// is saved before the rows are notified.
	/// </summary>
	public void OnLvupScale()
	{
		if(LvupScale.Length > 0)
		{
			++curLvupScale;
			curLvupScale %= LvupScale.Length;
			PlayerPrefs.SetInt("curLvupScale", curLvupScale);
			
			if(onChangeLvupScale != null) onChangeLvupScale.Invoke();
		}
		
		RefleshText();
	}
}
