/*
 * Shows one achievement row for a quest created from an RDQAchievement entry: title, description,
 * icon, a progress gauge updated each frame, and a strip of level marks. StartEx builds the marks,
 * unlocks the quest if needed, subscribes to its level-up and completion events, and calls both
 * handlers at once for the current state. Each level-up replaces the reward button component with
 * a style chosen from the quest's reward, and that button's state changes are forwarded through
 * onChangeState.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using WelteDor;

public class IvAchievement : MonoBehaviour
{
	public Image			Icon;
	public Text				Title;
	public Text				Desc;
	
	public Image			ProgressGage;
	Text					ProgressText;
	
	public GameObject		CompletedGage;
	public Button			RewardButton;
	
	public Color			NotCompletedColor = Color.gray;
	Color					CompletedColor;
	public float			CompletedGateDistance = 10.0f;
	
	public int		MaxCompletedCount;
	
	public BtnButton		button;
	
	
	SfQuest					Quest;
	RDIvItem				IvData;
	
	public System.Action<bool>	onChangeState;
	
	
	public void StartEx(RDIvItem ivData)
	{
		IvData = ivData;
		
		RDQAchievement	data = ivData.Item as RDQAchievement;
		Quest = SfItemFactory.Create(data) as SfQuest;
		
		if(Quest == null)
		{
			// Returning here leaves the marks, reward listener and quest handlers unset.
			return;
		}
		
		ProgressText = ProgressGage.GetComponentInChildren<Text>(true);
		
		// The first child of CompletedGage is the mark template. Its color is kept as the
		// completed color before it is repainted. MaxCompletedCount - 1 copies are then laid out
		// CompletedGateDistance apart, so 3 marks at distance 10 sit at x, x+10 and x+20.
		GameObject	templateGage = CompletedGage.transform.GetChild(0).gameObject;
		CompletedColor = templateGage.GetComponent<Image>().color;
		templateGage.GetComponent<Image>().color = NotCompletedColor;
		
		for(int i=1; i<MaxCompletedCount; ++i)
		{
			GameObject	newCompleteGage = GameObject.Instantiate(templateGage);
			newCompleteGage.GetComponent<Image>().color = NotCompletedColor;
			newCompleteGage.transform.SetParent(CompletedGage.transform);
			newCompleteGage.transform.localPosition = new Vector3(templateGage.transform.localPosition.x + CompletedGateDistance*i,
				templateGage.transform.localPosition.y, templateGage.transform.localPosition.z);
			newCompleteGage.transform.localScale = Vector3.one;
		}
		
		RewardButton.onClick.AddListener(OnReward);
		
		RefleshIcon();
		
		if(Quest.IsLocked == true)
		{
			Quest.Unlock();
		}
		
		Quest.onLvup += OnLvup;
		// Called directly so the text and button match the quest before any event fires.
		OnLvup(Quest);
		
		
		Quest.onCompleted += OnCompleted;
		if(Quest.IsCompleted == true) OnCompleted(Quest);
	}
	
	
	void Update()
	{
		if(Quest != null && Quest.Mission != null)
		{
			float	progress = 0.0f;
			// GetProgress returns the label and writes the fill fraction through its ref argument.
			ProgressText.text = Quest.Mission.GetProgress(ref progress);
			ProgressGage.fillAmount = progress;
		}
		else
		{
			// A row set up without a quest has no progress text.
			if(ProgressText != null) ProgressText.text = string.Empty;
			ProgressGage.fillAmount = 0.0f;
		}
	}
	
	
	public void RefleshIcon()
	{
		if(Quest != null)
		{
			string	thumb = Quest.Data.Icon;
			
			if(string.IsNullOrEmpty(thumb) == true)
			{
				// Falls back to the base item's icon when the quest has none.
				thumb = Quest.Data.BaseItem.Icon;
			}
		
			Sprite	sprite = GARDETRAResources.GetSprite(thumb);
			if(sprite != null) Icon.GetComponent<Image>().sprite = sprite;
		}
	}
	
	
	public void RefleshText()
	{
		if(Quest != null)
		{
			Title.text = Quest.GetText(SfItem.ItemTextStyle.IvItem);
			Desc.text = Quest.GetText2(SfItem.ItemTextStyle.IvItem);
		}
	}
	
	
	public BtnButton GetButton()
	{
		{
			// After StartEx with a quest, this is the component added by the latest OnLvup.
			return	button;
		}
	}
	
	void OnCompleted(SfQuest q)
	{
		// A completed quest that hasn't been claimed enables the reward button. An already
		// rewarded quest goes straight to OnReward.
		if(Quest.IsRewarded == false)
		{
			RewardButton.enabled = true;
			BtnButton	button = RewardButton.gameObject.GetComponent<BtnButton>();
			if(button != null)
			{
				button.Enabled = true;
			}
		}
		else
		{
			OnReward();
		}
	}
	
	
	public void OnLvup(SfItem item)
	{
		RefleshText();
		
		button = RewardButton.gameObject.GetComponent<BtnButton>();
		if(button != null)
		{
			button.RemoveAllText();
			
			// Removed immediately so that GetComponent later finds only the newly added button.
			DestroyImmediate(button);
		}
		
		
		
		RDQuest		q = Quest.Data as RDQuest;
		
		var		buttonStyle = ButtonStyle.RewardBySkill;
		
		// Gold and jewel coupons both use the game-money style. Any other or missing reward keeps
		// the skill style.
		if(q.Reward != null)
		{
			if(q.Reward.Type.Index == (int)ItemType.CouponForGold)
			{
				buttonStyle = ButtonStyle.RewardByGameMoney;
			}
			else if(q.Reward.Type.Index == (int)ItemType.CouponForJewel)
			{
				buttonStyle = ButtonStyle.RewardByGameMoney;
			}
		}

		button = RewardButton.gameObject.AddComponent(BtnButton.GetType(buttonStyle)) as BtnButton;
		
		button.onChangeState += OnButtonChangeState;
		button.StartEx(Quest);
		button.SetSound(IvData.ActionBTSound);
		
		RewardButton.enabled = Quest.IsCompleted == true ? true : false;
		button.Enabled = RewardButton.enabled;
		
		// A mark is lit for each level already rewarded. Level 3 not yet rewarded gives 2, so the
		// first two marks are lit.
		int		reward_level = Quest.Level;
		
		if(Quest.IsRewarded == false)
		{
			reward_level -= 1;
		}
		
		for(int i=0; i<CompletedGage.transform.childCount; ++i)
		{
			CompletedGage.transform.GetChild(i).GetComponent<Image>().color = (reward_level > i) ? CompletedColor : NotCompletedColor;
		}
	}
	
	void OnReward()
	{
		if(Quest.IsCompleted == true)
		{
			if(Quest.IsRewarded == false)
			{
				// The button shows Completed only if the reward succeeds and the level-up doesn't
				// fail. An already rewarded quest only levels up.
				if(Quest.Reward() == RetCode.Success && Quest.Lvup() != RetCode.Failure)
				{
					
				RewardButton.enabled = false;
				BtnButton	b = RewardButton.gameObject.GetComponent<BtnButton>();
				if(b != null)
				{
					b.Enabled = false;
					b.RemoveAllText();
					b.AddText(()=>{return RDStringWord.GetAt(StringWord.Completed);});
				}
					
				}
			}
			else
			{
				if(Quest.Lvup() != RetCode.Failure)
				{
					
				RewardButton.enabled = false;
				BtnButton	b = RewardButton.gameObject.GetComponent<BtnButton>();
				if(b != null)
				{
					b.Enabled = false;
					b.RemoveAllText();
					b.AddText(()=>{return RDStringWord.GetAt(StringWord.Completed);});
				}
					
				}
			}
		}

		// Marks are recolored by the same rule as in OnLvup, even when nothing was claimed.
		int		reward_level = Quest.Level;	
		
		if(Quest.IsRewarded == false)
		{
			reward_level -= 1;
		}
		
		for(int i=0; i<CompletedGage.transform.childCount; ++i)
		{
			CompletedGage.transform.GetChild(i).GetComponent<Image>().color = (reward_level > i) ? CompletedColor : NotCompletedColor;
		}
	}
	
	
	void OnButtonChangeState(bool state)
	{
		if(onChangeState != null) onChangeState(state);
	}
}
