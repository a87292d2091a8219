using UnityEngine;
using UnityEngine.UI;
using WelteDor;

/// <summary>
/// One item row of a catalog tab: icon, name with level, productivity text and the action button
/// (RDIvItem.ActionBT). While the item is locked behind an unlock button, the lock bar shows that
/// button instead and the action button is hidden.
/// </summary>
public class IvItem : MonoBehaviour
{
	public Image			Icon;
	public Text				Title;
	public Text				Desc;
	public Button			ActionButton;
	public IvLockBar		lockBar;
	
	public SfItem			Item { get; private set; }
	BtnButton				actionButton;
	
	
	public void StartEx(RDIvItem ivData)
	{
		Item = SfItemFactory.Create(ivData.Item);
		
		string	thumb = Item.Data.Icon;
		if(string.IsNullOrEmpty(thumb) == true) thumb = Item.Data.BaseItem.Icon;
		Sprite	sprite = GARDETRAResources.GetSprite(thumb);
		if(sprite != null) Icon.sprite = sprite;
		
		actionButton = ActionButton.gameObject.AddComponent(BtnButton.GetType(ivData.ActionBT)) as BtnButton;
		actionButton.StartEx(Item);
		actionButton.SetSound(ivData.ActionBTSound);
		
		if(lockBar != null) lockBar.StartEx(Item, ivData);
		
		Item.onLvup += OnLvup;
		SfIEnvironment	env = Item as SfIEnvironment;
		if(env != null) env.onChangeProductivity += (double value)=>{ RefleshText(); };
		OnLvup(Item);
	}
	
	
	/// <summary>
	/// The unlock button while the item is locked behind one, otherwise null.
	/// </summary>
	public BtnButton GetLockButton()
	{
		return lockBar != null ? lockBar.button : null;
	}
	
	
	public void RefleshText()
	{
		if(Item != null)
		{
			Title.text = Item.GetText(SfItem.ItemTextStyle.IvItem);
			Desc.text = Item.GetText2(SfItem.ItemTextStyle.IvItem);
		}
	}
	
	
	public void OnChangeLvupScale(int scale)
	{
		if(actionButton != null) actionButton.OnChangeLvupScale(scale);
	}
	
	
	void OnLvup(SfItem item)
	{
		ActionButton.gameObject.SetActive(GetLockButton() == null);
		RefleshText();
	}
}
