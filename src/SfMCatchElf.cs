/*
 * Tracks a mission that completes when the shared static elf catch total reaches the Count in its
 * RDMEtc data. Below that target, OnCatch is attached to every elf item the factory resolves from
 * the elf data list. It reports each catch and, on completion, detaches from all of them before
 * raising onCompleted.
 */
using UnityEngine;
using System;

using WelteDor;

internal class SfMCatchElf : SfMission {
	public SfMCatchElf(RDMission data) : base(data) {
		RDMEtc etc = data as RDMEtc;
		
		// No handlers are attached if the total already meets Count, and in that case Dispose
		// removes none either.
		if( SfIElf.totalCatchCount<etc.Count ) {

			int position = SfRsdData<RDIElf>.GetHeadPosition();
			while( position>0 ) {
				SfIElf item = SfItemFactory.Find( SfRsdData<RDIElf>.GetNext(ref position) ) as SfIElf;
				if( item!=null ) item.onCatch+=OnCatch;
			}				
		}
	}
	
	public override void Dispose() {
		RDMEtc etc = Data as RDMEtc;

		if( SfIElf.totalCatchCount<etc.Count ) {

			int position = SfRsdData<RDIElf>.GetHeadPosition();
			while( position>0 ) {
				SfIElf item = SfItemFactory.Find( SfRsdData<RDIElf>.GetNext(ref position) ) as SfIElf;
				if( item!=null ) item.onCatch-=OnCatch;
			}				
		}
	}	

	public override bool IsCompleted() {
		RDMEtc etc = Data as RDMEtc;
		return etc.Count<=SfIElf.totalCatchCount? true : false;
	}
	
	void OnCatch(SfIElf i) {
		if( onChangedState!=null ) onChangedState(this);

		// Completion is judged from the shared total rather than from the item passed in.
		if( IsCompleted() ) {
			int position = SfRsdData<RDIElf>.GetHeadPosition();
			while( position>0 ) {
				SfIElf item = SfItemFactory.Find( SfRsdData<RDIElf>.GetNext(ref position) ) as SfIElf;
				if( item!=null ) item.onCatch-=OnCatch;
			}
			
			if( onCompleted!=null ) onCompleted(this);
		}		
	}	
		
	public override int GetProgress() {
		return SfIElf.totalCatchCount;
	}
	
	public override string GetProgress(ref float rate) {
		RDMEtc etc = Data as RDMEtc;
		
		// The rate is clamped to 1 once the target is reached. For example, 3 of 4 gives 0.75.
		if( SfIElf.totalCatchCount >= etc.Count )
			rate = 1;
		else
			rate = (float)SfIElf.totalCatchCount / (float)etc.Count;		
		
		return string.Format( "{0}/{1}", SfIElf.totalCatchCount, etc.Count );
	}
	
	public override int GetPercentages() {
		RDMEtc etc = Data as RDMEtc;
		if( SfIElf.totalCatchCount >= etc.Count )
			return 100;
		// For example, 3 catches of 4 gives 75.
		return SfIElf.totalCatchCount * 100 / etc.Count;
	}
}
