using UnityEngine;
using System;

using WelteDor;

/// <summary>
/// Tracks a mission that completes when the combined Level of all unlocked environment items
/// reaches the Count in its RDMEtc data. The constructor sums those levels and attaches OnLvup to
/// every environment item, locked or not, whatever the current total is. Each level-up rebuilds the
/// sum from scratch, reports the change, and at the goal raises onCompleted and then detaches from
/// every environment.
/// </summary>
internal class SfMLvupOfEnvironment : SfMission {
	/// <summary>
	/// Sum of Level over unlocked environment items. It is set at construction and recomputed only
	/// when some environment levels up.
	/// </summary>
	int	EnvironmentLevel	= 0;
	
	public SfMLvupOfEnvironment(RDMission data) : base(data) {
		int position = SfRsdData<RDIEnvironment>.GetHeadPosition();
		while( position>0 ) {
			RDIEnvironment item = SfRsdData<RDIEnvironment>.GetNext( ref position );
			// Only data entries flagged IsEnvironment are counted or subscribed.
			if( item.IsEnvironment ) {
				SfIEnvironment environment = SfItemFactory.Find( item ) as SfIEnvironment;
				if( environment!=null ) {
					// Locked environments add nothing but still get the handler, so their later
					// level-ups trigger a full recount.
					if( !environment.IsLocked ) EnvironmentLevel += environment.Level;
					environment.onLvup+=OnLvup;
				}
			}
		}
	}
	
	public override void Dispose() {
		int position = SfRsdData<RDIEnvironment>.GetHeadPosition();
		while( position>0 ) {
			RDIEnvironment item = SfRsdData<RDIEnvironment>.GetNext( ref position );
			if( item.IsEnvironment ) {
				SfIEnvironment environment = SfItemFactory.Find( item ) as SfIEnvironment;
				if( environment!=null ) environment.onLvup-=OnLvup;
			}
		}
	}	

	public override bool IsCompleted() {
		RDMEtc etc = Data as RDMEtc;
		if( EnvironmentLevel>=etc.Count ) return true;
		return false;
	}

	void OnLvup(SfItem _item) {
		// Reset and re-sum rather than adding a difference, so lock-state changes are picked up
		// whenever any level-up fires.
		EnvironmentLevel = 0;
		int position = SfRsdData<RDIEnvironment>.GetHeadPosition();
		while( position>0 ) {
			RDIEnvironment item = SfRsdData<RDIEnvironment>.GetNext( ref position );
			if( item.IsEnvironment ) {
				SfIEnvironment environment = SfItemFactory.Find( item ) as SfIEnvironment;
				if( environment!=null && !environment.IsLocked ) EnvironmentLevel += environment.Level;
			}
		}

		if( onChangedState!=null ) onChangedState(this);

		RDMEtc etc = Data as RDMEtc;

		if( EnvironmentLevel >= etc.Count ) {
			// Here onCompleted runs before the handlers are removed.
			if( onCompleted!=null ) onCompleted(this);

			position = SfRsdData<RDIEnvironment>.GetHeadPosition();
			while( position>0 ) {
				RDIEnvironment item = SfRsdData<RDIEnvironment>.GetNext( ref position );
				if( item.IsEnvironment ) {
					SfIEnvironment environment = SfItemFactory.Find( item ) as SfIEnvironment;
					if( environment!=null ) environment.onLvup-=OnLvup;
				}
			}
		}
	}	
	
	public override int GetProgress() {
		return EnvironmentLevel;
	}
	
	public override string GetProgress(ref float rate) {
		RDMEtc etc = Data as RDMEtc;
		
		if( EnvironmentLevel >= etc.Count )
			rate = 1;
		else
			rate = (float)EnvironmentLevel / (float)etc.Count;		
		
		return string.Format( "{0}/{1}", EnvironmentLevel, etc.Count );
	}
	
	public override int GetPercentages() {
		RDMEtc etc = Data as RDMEtc;
		if( EnvironmentLevel >= etc.Count )
			return 100;
		// For example, a combined level of 7 of 20 gives 35.
		return EnvironmentLevel * 100 / etc.Count;
	}
}
