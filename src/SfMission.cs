/*
 * Base mission type. It holds the RDMission data and two callbacks: onChangedState, which
 * subclasses raise on progress, and onCompleted, which they raise when the goal is met. Create
 * builds the subclass named in the data by reflection. The base versions never complete and report
 * no progress.
 */
using UnityEngine;
using System;

using WelteDor;

public class SfMission {
	public RDMission	Data;

	public Action<SfMission>		onChangedState;
	public Action<SfMission>		onCompleted;
	
	public SfMission(RDMission data) {
		Data	= data;
	}

	public static SfMission	Create(RDMission data) {
		// Resolves the class named in data.Type.Script, and unknown names fall back to plain
		// SfMission. The chosen type needs a public constructor taking a single RDMission.
		Type type = System.Type.GetType( data.Type.Script );
		if( type==null ) type = System.Type.GetType( "SfMission" );
		return Activator.CreateInstance(type, new object[]{ data} ) as SfMission;
	}	
	
	public virtual void Dispose() {
	}	

	public virtual bool IsCompleted() {
		return false;
	}
	
	public virtual string GetText() {
		return Data.Desc;
	}
	
	public virtual string GetShortText() {
		string text = Data.Desc;
		// Short text is everything after the first tab, so "Title\tGoal" gives "Goal". Without a
		// tab, the whole Desc is returned.
		int index = text.IndexOf( '\t' );
		if( index!=-1 ) return text.Substring( index+1 );
		return text;
	}
	
	public virtual int GetProgress() {
		return 0;
	}
	
	public virtual string GetProgress(ref float rate) {
		// By default, a full rate is reported with empty text.
		rate = 1;
		return string.Empty;
	}
	
	public virtual int GetPercentages() {
		return 0;
	}	
}
