using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelteDor;

/// <summary>
/// One creature list of InvenView: the RDInvenCatalog row whose Tab is this object's name gives
/// the catalog table, and each of its creatures gets a row cloned from content's "Item". Clicking
/// a row selects its creature.
/// </summary>
public class IvCreature : MonoBehaviour
{
	public Transform	content;
	
	public Action<SfICreature>	SelectedEvent;
	public Action<IvCreature>	onChangedAmount;
	
	public SfICreature	selected { get; private set; }
	
	List<SfICreature>	creatures;
	
	
	/// <summary>
	/// The creatures of the catalog.
	/// </summary>
	public int TotalCollection
	{
		get { StartEx(); return creatures.Count; }
	}
	
	
	/// <summary>
	/// The creatures of the catalog owned at least once.
	/// </summary>
	public int currentCollection
	{
		get
		{
			StartEx();
			int	count = 0;
			foreach(SfICreature creature in creatures)
			{
				if(creature.Amount > 0) ++count;
			}
			return count;
		}
	}
	
	
	/// <summary>
	/// Builds the rows once, on first use: InvenView names the clone after its tab only after
	/// Instantiate, so Awake would not know the tab yet.
	/// </summary>
	void StartEx()
	{
		if(creatures != null) return;
		
		creatures = new List<SfICreature>();
		SfRsdTable	catalog = null;
		int			pos = SfRsdData<RDInvenCatalog>.GetHeadPosition();
		
		while(pos > 0)
		{
			RDInvenCatalog	data = SfRsdData<RDInvenCatalog>.GetNext(ref pos);
			if(data.Tab == name) catalog = SfRsdTable.GetTable(data.Catalog);
		}
		
		if(catalog == null) return;
		
		GameObject	src = content.Find("Item").gameObject;
		pos = catalog.GetHeadPosition();
		
		while(pos > 0)
		{
			RDInvenItem	iv = catalog.GetNext(ref pos) as RDInvenItem;
			SfICreature	creature = iv != null ? SfItemFactory.Find(iv.Item) as SfICreature : null;
			
			if(creature != null)
			{
				creatures.Add(creature);
				
				GameObject	row = GameObject.Instantiate(src);
				row.name = "Item" + iv.Index;
				row.transform.SetParent(content);
				row.transform.localScale = Vector3.one;
				row.SetActive(true);
				
				Text	text = row.GetComponentInChildren<Text>(true);
				Action<SfICreature, int>	reflesh = (item, diff) => text.text = item.Data.Name + " (" + item.InActivitys + "/" + item.Amount + ")";
				reflesh(creature, 0);
				creature.onChangeInActivity += reflesh;
				creature.onChangeAmount += (item, diff) =>
				{
					reflesh(item, diff);
					if(onChangedAmount != null) onChangedAmount(this);
				};
				
				row.GetComponent<Button>().onClick.AddListener(() => Select(creature));
			}
		}
	}
	
	
	void Select(SfICreature creature)
	{
		selected = creature;
		if(SelectedEvent != null) SelectedEvent(creature);
	}
	
	
	public void Show()
	{
		StartEx();
		gameObject.SetActive(true);
	}
	
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
