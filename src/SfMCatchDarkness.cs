/*
 * Tracks a mission that completes once the shared static catch total of darkness items reaches the
 * Count in its RDMEtc data. While that total is below the target, the constructor walks the
 * darkness item data list and subscribes OnCatch to every item the factory can resolve. Each catch
 * reports a state change. When the target is met, the handler detaches from every item and raises
 * onCompleted.
 */
using UnityEngine;
using System;

using WelteDor;

internal class SfMCatchDarkness : SfMission {
	public SfMCatchDarkness(RDMission data) : base(data) {
		RDMEtc etc = data as RDMEtc;
		
		// Subscribes only while the target is unmet, so a mission built after completion listens
		// to nothing.
		if( SfIDarkness.totalCatchCount<etc.Count ) {

			int position = SfRsdData<RDIDarkness>.GetHeadPosition();
			while( position>0 ) {
				SfIDarkness item = SfItemFactory.Find( SfRsdData<RDIDarkness>.GetNext(ref position) ) as SfIDarkness;
				if( item!=null ) item.onCatch+=OnCatch;
			}				
		}
	}
	
	public override void Dispose() {
		RDMEtc etc = Data as RDMEtc;

		// Uses the same guard as the constructor, so handlers are removed only in the case where
		// they could have been added.
		if( SfIDarkness.totalCatchCount<etc.Count ) {

			int position = SfRsdData<RDIDarkness>.GetHeadPosition();
			while( position>0 ) {
				SfIDarkness item = SfItemFactory.Find( SfRsdData<RDIDarkness>.GetNext(ref position) ) as SfIDarkness;
				if( item!=null ) item.onCatch-=OnCatch;
			}				
		}
	}	

	public override bool IsCompleted() {
		RDMEtc etc = Data as RDMEtc;
		return etc.Count<=SfIDarkness.totalCatchCount? true : false;
	}
	
	void OnCatch(SfIDarkness i) {
		if( onChangedState!=null ) onChangedState(this);

		// Detaches from all items before raising onCompleted, so no further catch callbacks reach
		// this mission afterwards.
		if( IsCompleted() ) {
			int position = SfRsdData<RDIDarkness>.GetHeadPosition();
			while( position>0 ) {
				SfIDarkness item = SfItemFactory.Find( SfRsdData<RDIDarkness>.GetNext(ref position) ) as SfIDarkness;
				if( item!=null ) item.onCatch-=OnCatch;
			}
			
			if( onCompleted!=null ) onCompleted(this);
		}		
	}	
	
	public override int GetProgress() {
		return SfIDarkness.totalCatchCount;
	}
	
	public override string GetProgress(ref float rate) {
		RDMEtc etc = Data as RDMEtc;
		
		if( SfIDarkness.totalCatchCount >= etc.Count )
			rate = 1;
		else
			rate = (float)SfIDarkness.totalCatchCount / (float)etc.Count;		
		
		return string.Format( "{0}/{1}", SfIDarkness.totalCatchCount, etc.Count );
	}
	
	public override int GetPercentages() {
		RDMEtc etc = Data as RDMEtc;
		if( SfIDarkness.totalCatchCount >= etc.Count )
			return 100;
		// Integer division rounds down, so 2 of 3 gives 66. Once the total reaches Count, 100 is
		// returned before any division happens.
		return SfIDarkness.totalCatchCount * 100 / etc.Count;
	}
}
