/*
 * Tracks a mission that completes when the shared static photo share total reaches the Count in
 * its RDMEtc data. Below that target, the constructor attaches OnShare to every photo item the
 * factory resolves from the photo data list. Each share raises onChangedState. Once the total
 * reaches Count, the handler detaches from every photo item and then raises onCompleted. The
 * progress methods report the static total, including shares made before the mission was created.
 */
using UnityEngine;
using System;

using WelteDor;

internal class SfMSharePhoto : SfMission {
	public SfMSharePhoto(RDMission data) : base(data) {
		RDMEtc etc = data as RDMEtc;
		
		// No handlers are attached if the target is already met.
		if( SfITakingPhoto.totalShareCount<etc.Count ) {
			
			int position = SfRsdData<RDITakingPhoto>.GetHeadPosition();
			while( position>0 ) {
				SfITakingPhoto item = SfItemFactory.Find( SfRsdData<RDITakingPhoto>.GetNext(ref position) ) as SfITakingPhoto;
				if( item!=null ) item.onShare+=OnShare;
			}				
		}
	}
	
	public override void Dispose() {
		RDMEtc etc = Data as RDMEtc;
		
		// The same guard as the constructor, so handlers are removed only when they could have
		// been attached.
		if( SfITakingPhoto.totalShareCount<etc.Count ) {
			
			int position = SfRsdData<RDITakingPhoto>.GetHeadPosition();
			while( position>0 ) {
				SfITakingPhoto item = SfItemFactory.Find( SfRsdData<RDITakingPhoto>.GetNext(ref position) ) as SfITakingPhoto;
				if( item!=null ) item.onShare-=OnShare;
			}				
		}
	}	
	
	public override bool IsCompleted() {
		RDMEtc etc = Data as RDMEtc;
		return etc.Count<=SfITakingPhoto.totalShareCount? true : false;
	}
	
	void OnShare(SfITakingPhoto i) {
		if( onChangedState!=null ) onChangedState(this);
		
		// Completion depends on the shared total, not on which photo item was shared.
		if( IsCompleted() ) {
			int position = SfRsdData<RDITakingPhoto>.GetHeadPosition();
			while( position>0 ) {
				SfITakingPhoto item = SfItemFactory.Find( SfRsdData<RDITakingPhoto>.GetNext(ref position) ) as SfITakingPhoto;
				if( item!=null ) item.onShare-=OnShare;
			}
			
			if( onCompleted!=null ) onCompleted(this);
		}		
	}	
	
	public override int GetProgress() {
		return SfITakingPhoto.totalShareCount;
	}
	
	public override string GetProgress(ref float rate) {
		RDMEtc etc = Data as RDMEtc;
		
		// For example, 2 shares of 5 gives a rate of 0.4 and text "2/5".
		if( SfITakingPhoto.totalShareCount >= etc.Count )
			rate = 1;
		else
			rate = (float)SfITakingPhoto.totalShareCount / (float)etc.Count;		
		
		return string.Format( "{0}/{1}", SfITakingPhoto.totalShareCount, etc.Count );
	}
	
	public override int GetPercentages() {
		RDMEtc etc = Data as RDMEtc;
		if( SfITakingPhoto.totalShareCount >= etc.Count )
			return 100;
		// Integer division rounds down, so 2 of 3 gives 66.
		return SfITakingPhoto.totalShareCount * 100 / etc.Count;
	}
}
