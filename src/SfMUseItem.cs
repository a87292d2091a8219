/*
 * Tracks a mission that completes when a specific Target item's UseCount reaches Count. OnUse is
 * attached only when the target resolves and is below Count. Each use reports a state change, and
 * at the goal the handler raises onCompleted and detaches.
 */
using UnityEngine;
using System;

using WelteDor;

internal class SfMUseItem : SfMission {
	/// <summary>
	/// Null when Target is null or unresolved, and IsCompleted then returns false.
	/// </summary>
	SfItem	target;
	
	public SfMUseItem(RDMission data) : base(data) {
		RDMUseItem useitem = data as RDMUseItem;
		target = useitem.Target!=null? SfItemFactory.Find( useitem.Target ) : null;
		if( target!=null && target.UseCount<useitem.Count ) {
			target.onUse+=OnUse;
		}
	}
	
	public override void Dispose() {
		if( target!=null ) {
			target.onUse-=OnUse;
		}
	}	

	public override bool IsCompleted() {
		if( target!=null ) {
			RDMUseItem useitem = Data as RDMUseItem;
			if( target.UseCount>=useitem.Count ) return true;
		}
		return false;
	}
	
	void OnUse(SfItem item) {
		if( onChangedState!=null ) onChangedState(this);
		RDMUseItem useitem = Data as RDMUseItem;
		// onCompleted fires before the handler detaches.
		if( item.UseCount>=useitem.Count ) {
			if( onCompleted!=null ) onCompleted(this);
			target.onUse-=OnUse;
		}
	}
	
	public override int GetProgress() {
		return target.UseCount;
	}
	
	public override string GetProgress(ref float rate) {
		RDMUseItem useitem = Data as RDMUseItem;
		
		if( target.UseCount >= useitem.Count )
			rate = 1;
		else
			rate = (float)target.UseCount / (float)useitem.Count;		
		
		return string.Format( "{0}/{1}", target.UseCount, useitem.Count );
	}
	
	public override int GetPercentages() {
		RDMUseItem useitem = Data as RDMUseItem;
		if( target.UseCount >= useitem.Count )
			return 100;
		// For example, UseCount 1 of 4 gives 25.
		return target.UseCount * 100 / useitem.Count;
	}
}
