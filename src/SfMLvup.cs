/*
 * Tracks a mission that completes when a specific Target item's Level reaches Count. OnLvup is
 * attached only when the target resolves and is still below Count. It reports each level-up, then
 * raises onCompleted and detaches once the level is high enough.
 */
using UnityEngine;
using System;

using WelteDor;

internal class SfMLvup : SfMission {
	/// <summary>
	/// Stays null when Target is null or cannot be found, and IsCompleted then always returns
	/// false.
	/// </summary>
	SfItem	target;

	public SfMLvup(RDMission data) : base(data) {
		RDMLvup lvup = data as RDMLvup;
		target = lvup.Target!=null? SfItemFactory.Find( lvup.Target ) : null;
		if( target!=null && target.Level<lvup.Count ) {
			target.onLvup+=OnLvup;
		}
	}
	
	public override void Dispose() {
		if( target!=null ) {
			target.onLvup-=OnLvup;
		}
	}	

	public override bool IsCompleted() {
		if( target!=null ) {
			RDMLvup lvup = Data as RDMLvup;
			if( target.Level>=lvup.Count ) return true;
		}
		return false;
	}
	
	void OnLvup(SfItem item) {
		if( onChangedState!=null ) onChangedState(this);
		RDMLvup lvup = Data as RDMLvup;
		if( item.Level>=lvup.Count ) {
			// onCompleted is raised before the handler detaches.
			if( onCompleted!=null ) onCompleted(this);
			target.onLvup-=OnLvup;
		}
	}
	
	public override int GetProgress() {
		return target.Level;
	}
	
	public override string GetProgress(ref float rate) {
		// A negative level is shown as 0. For example, a level of -1 with Count 5 gives "0/5" and
		// a rate of 0.
		int level = target.Level>0? target.Level : 0;
		RDMLvup lvup = Data as RDMLvup;
		
		if( level >= lvup.Count )
			rate = 1;
		else
			rate = (float)level / (float)lvup.Count;		
		
		return string.Format( "{0}/{1}", level, lvup.Count );
	}
	
	public override int GetPercentages() {
		int level = target.Level>0? target.Level : 0;
		RDMLvup lvup = Data as RDMLvup;
		if( level >= lvup.Count )
			return 100;
		return level * 100 / lvup.Count;
	}
}
