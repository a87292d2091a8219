/*
 * Wraps one RDQTutorialElement and exposes its description as tutorial text.
 */
using System;

using GARDETRAItem;
using GARDETRAQuest;
using WelteDor;
using GARDETRAMission;

using UnityEngine;

public class SfTutorialElement
{
	public SfTutorialElement(RDQTutorialElement data)
	{
		Data = data;
	}

	public static SfTutorialElement Create(RDQTutorialElement data)
	{
		return Activator.CreateInstance(typeof(SfTutorialElement), 
			new object[] { data }) as SfTutorialElement;
	}

	public virtual void Dispose()
	{
	}

	public virtual string GetText()
	{
		return Data.Desc;
	}

	/// <summary>
	/// "A\tB" gives "B", cutting at the first tab. Without a tab, the whole Desc is returned.
	/// </summary>
	public virtual string GetShortText()
	{
		string s = Data.Desc;
		int i = s.IndexOf('\t');
		if (i != -1) return s.Substring(i + 1);
		return s;
	}

	public RDQTutorialElement Data;
}
