/*
 * Runs an inventory screen of creature lists. At start it clones a hidden list template once per
 * catalog tab, shows the first clone, and routes each list's selection and amount callbacks back
 * here. Tab toggles change the current list, and only the current list feeds the collection label
 * and gauge. Buttons move the selected creature in or out of activity by one unit, or, after a
 * confirmation popup, call PutIn(-1) on every creature. Selecting a creature rebuilds a preview
 * model under the preview transform.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using WelteDor;

public class InvenView : MonoBehaviour
{
	public Text		PreviewNameText;
	public Text		PreviewDescText;
	public Text		SumCollectionText;
	public Text		SumCollectionValue;
	public Image	SumCollectionGage;

	public Text		TotalActiveText;
	public Text		TotalActiveValue;
	public Text		ActiveBtnText;
	public Text		StoredBtnText;
	public Text		StoredAllBtnText;
		
	public Transform	preview;
	
	
	IvCreature			curInven;
	RDICreature			previewData;
	
	
	/// <summary>
	/// Hides the list template and the whole view, then shifts the view right by its own width so
	/// that it starts off screen.
	/// </summary>
	void Awake()
	{
		Transform	container = transform.Find("Inven");
		GameObject	src = container.Find("List").gameObject;
		
		src.SetActive(false);
		gameObject.SetActive(false);
		transform.localPosition = new Vector3(((RectTransform)transform).rect.width, 0.0f);
	}
	
	
	void Start()
	{	
		Transform	container = transform.Find("Inven");
		GameObject	src = container.Find("List").gameObject;
		int			pos = SfRsdData<RDInvenCatalog>.GetHeadPosition();
		
		// A position starts at the table head and GetNext advances it, and the walk ends at zero.
		// Catalogs without a tab name or a catalog are skipped.
		while(pos > 0)
		{
			RDInvenCatalog	catalog = SfRsdData<RDInvenCatalog>.GetNext(ref pos);
			
			if(string.IsNullOrEmpty(catalog.Tab) == false && catalog.Catalog != null)
			{
				GameObject	obj = GameObject.Instantiate(src);
				// The clone is named after its tab so that OnTab can find it by the toggle's name.
				obj.name = catalog.Tab;
				obj.transform.SetParent(container);
				obj.transform.localPosition = src.transform.localPosition;
				obj.transform.localScale = Vector3.one;
				((RectTransform)obj.transform).offsetMax = ((RectTransform)src.transform).offsetMax;
			
				IvCreature	item = obj.GetComponent<IvCreature>();
				item.SelectedEvent = OnSelected;
				item.onChangedAmount = OnChangedAmount;
				OnChangedAmount(item);
				
				// The first usable catalog becomes the current list and is the only one shown. Its
				// label is filled by RefleshText at the end of Start.
				if(curInven == null)
				{
					curInven = obj.GetComponent<IvCreature>();
					curInven.Show();
				}
			}
		}
	
		// The template is removed after the clones exist, so later lookups under Inven find only
		// tab lists.
		if(src != null)
		Destroy(src);
	
		pos = SfRsdData<RDIEnvironment>.GetHeadPosition();
		
		while(pos > 0)
		{
			RDIEnvironment	data = SfRsdData<RDIEnvironment>.GetNext(ref pos);
			SfIEnvironment	icEnvironment = SfItemFactory.Find(data) as SfIEnvironment;
			
			// Only environments that are still locked are watched. OnEnvironmentLvup unsubscribes
			// after the first level-up.
			if(icEnvironment != null && icEnvironment.IsLocked == true)
				icEnvironment.onLvup += OnEnvironmentLvup;
		}
		
		
		pos = SfRsdData<RDICreature>.GetHeadPosition();
		
		while(pos > 0)
		{
			RDICreature	data = SfRsdData<RDICreature>.GetNext(ref pos);
			SfICreature	icCreature = SfItemFactory.Find(data) as SfICreature;
			
			if(icCreature != null)
				icCreature.onChangeInActivity += OnChangeInActivity;
		}
		
		OnChangeInActivity(null, 0);
		RefleshText();
	}
	
	
	/// <summary>
	/// Sets each menu child named after a catalog tab, the fixed button captions, the current
	/// list's collection label and the preview texts from the string tables.
	/// </summary>
	public void RefleshText()
	{
		int	pos = SfRsdData<RDInvenCatalog>.GetHeadPosition();
		
		while(pos > 0)
		{
			RDInvenCatalog	catalog = SfRsdData<RDInvenCatalog>.GetNext(ref pos);
			Transform		menu = transform.Find("Menu").Find(catalog.Tab);
			
			if(menu != null)
			{
				menu.GetComponentInChildren<Text>().text = catalog.Name;
			}
		}
		
		TotalActiveText.text = SfRsdData<RDStringWord>.GetAt((int)StringWord.InActivity).ToString();
		ActiveBtnText.text = SfRsdData<RDStringWord>.GetAt((int)StringWord.Activity).ToString();
		StoredBtnText.text = SfRsdData<RDStringWord>.GetAt((int)StringWord.Rest).ToString();
		StoredAllBtnText.text = SfRsdData<RDStringWord>.GetAt((int)StringWord.AllRest).ToString();
		
		OnChangedAmount(curInven);
		
		
		if(previewData != null)
		{
			if(PreviewNameText != null) PreviewNameText.text = previewData.Name;
			if(PreviewDescText != null) PreviewDescText.text = previewData.Desc;
		}
	}
	
	
	public void OnTab(UIToggle toggle)
	{
		// Toggles that switch off are ignored. The toggle's name must match a list child under
		// Inven.
		if(toggle.isOn == true)
		{
			Transform		container = transform.Find("Inven");
			IvCreature	inven = container.Find(toggle.name).GetComponent<IvCreature>();
			
			if(curInven != inven)
			{
				if(curInven != null)
					curInven.Hide();
				
				inven.Show();
				curInven = inven;
				OnChangedAmount(inven);
			}
		}
	}
	
	
	public void OnActivity()
	{
		if(curInven != null && curInven.selected != null)
		{
			curInven.selected.Takeout(1);
		}
	}
	
	
	public void OnRest()
	{
		if(curInven != null && curInven.selected != null)
		{
			curInven.selected.PutIn(1);
		}
	}
	
	
	public void OnAllRest()
	{
		MsgPopup.Show(null,  RDStringWord.GetAt(StringWord.MpAllRestDesc).ToString(), SfRsdData<RDMsgPopupButtons>.GetAt((int)MsgPopupButtons.OkCancel));
		
		// The handler is attached to the popup's static click event and acts only when ok is true.
		MsgPopup.onClick +=
		(bool ok)=>
			{
				if(ok == true)
				{
					int	pos = SfRsdData<RDICreature>.GetHeadPosition();
			
					while(pos > 0)
					{
						RDICreature	data = SfRsdData<RDICreature>.GetNext(ref pos);
						SfICreature	icCreature = SfItemFactory.Find(data) as SfICreature;
				
						if(icCreature != null)
							icCreature.PutIn(-1);
					}
				}
			};
	}
	
	
	public void OnChangedAmount(IvCreature item)
	{
		// Calls from lists other than the current one are ignored.
		if(item != null && item == curInven)
		{
			StringBuilder	sb = new StringBuilder();
			
			sb.Append(SfRsdData<RDStringWord>.GetAt((int)StringWord.SumCollection));
			sb.Append('(');
			sb.Append(item.currentCollection);
			sb.Append('/');
			sb.Append(item.TotalCollection);
			sb.Append(')');
			
			SumCollectionValue.text = sb.ToString();
			
			// Multiplying by 1.0f makes the division floating point. With 3 of 12 collected, the
			// label ends in (3/12) and the gauge fills to 0.25, where integer division would give
			// 0.
			SumCollectionGage.fillAmount = (item.currentCollection * 1.0f) / item.TotalCollection;
		}
	}
	
	
	public void OnEnvironmentLvup(SfItem item)
	{
		item.onLvup -= OnEnvironmentLvup;
		OnChangeInActivity(null, 0);
	}
	
	
	/// <summary>
	/// Both arguments are ignored. The label is rebuilt from the static counts on SfICreature, for
	/// example (2/5).
	/// </summary>
	public void OnChangeInActivity(SfItem item, int diff)
	{
		StringBuilder	sb = new StringBuilder();
		
		sb.Append('(');
		sb.Append(SfICreature.InActivityCreatureAmount);
		sb.Append('/');
		sb.Append(SfICreature.MaxActivityCreatureAmount);
		sb.Append(')');
		TotalActiveValue.text = sb.ToString();
	}
	
	
	public void OnSelected(SfICreature item)
	{
		Transform	previousModel = preview.Find("Creature");
		
		// DestroyImmediate removes the old model at once. A deferred Destroy would leave it under
		// the preview until the frame ends, so Find could match it next time.
		if(previousModel != null) DestroyImmediate(previousModel.gameObject);
		
		if(item != null)
		{
			RDICreature	data = item.Data as RDICreature;
			previewData = data;

			if(PreviewNameText != null) PreviewNameText.text = previewData.Name;
			if(PreviewDescText != null) PreviewDescText.text = previewData.Desc;
			
			GameObject	inst = GARDETRAResources.Instantiate(data.Model);
			
			if(inst != null)
			{
				inst.name = "Creature";
				inst.transform.SetParent(preview);
				// The model is reset to the preview's origin, rotation and unit scale, given the
				// Fly controller, and any Boid on its root is disabled.
				inst.transform.localPosition = new Vector3(0, 0, 0);
				inst.transform.localRotation = Quaternion.identity;
				inst.transform.localScale = Vector3.one;
				
				Animator a = inst.GetComponentInChildren<Animator>();
				a.runtimeAnimatorController = GARDETRAResources.InstantiateAni("Fly");
				Boid b = inst.GetComponent<Boid>();
				if(b != null) b.enabled = false;
			}
		}
	}
	public void ShowCreatureHelp()
	{
		MsgPopup.Show( WelteDor.SfRsdData<WelteDor.RDStringWord>.GetAt((int)WelteDor.StringWord.CreatureHelp).ToString(),
						WelteDor.SfRsdData<WelteDor.RDStringWord>.GetAt((int)WelteDor.StringWord.MpCreatureHelp).ToString(),
						WelteDor.SfRsdData<WelteDor.RDMsgPopupButtons>.GetAt((int)WelteDor.MsgPopupButtons.Ok));
	}
}
