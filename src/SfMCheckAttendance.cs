/*
 * Tracks a mission that completes when the shared static attendance total reaches the Count in its
 * RDMEtc data. If the target is still unmet at construction, OnAttendance is attached to every
 * attendance item resolved through the factory from the attendance data list. Each attendance
 * event raises onChangedState. When the total reaches Count, the handler detaches from all items
 * and then raises onCompleted. The progress methods read the same static total, so they reflect
 * attendance recorded before this mission existed.
 */
using UnityEngine;
using System;

using WelteDor;

internal class SfMCheckAttendance : SfMission {
	public SfMCheckAttendance(RDMission data) : base(data) {
		RDMEtc etc = data as RDMEtc;
		
		// The handler is attached only when there is something left to count.
		if( SfICheckAttendance.totalAttendanceCount<etc.Count ) {

			int position = SfRsdData<RDICheckAttendance>.GetHeadPosition();
			while( position>0 ) {
				SfICheckAttendance item = SfItemFactory.Find( SfRsdData<RDICheckAttendance>.GetNext(ref position) ) as SfICheckAttendance;
				if( item!=null ) item.onAttendance+=OnAttendance;
			}				
		}
	}
	
	public override void Dispose() {
		RDMEtc etc = Data as RDMEtc;

		// This mirrors the constructor's guard, because handlers were never attached once the
		// total had already met Count.
		if( SfICheckAttendance.totalAttendanceCount<etc.Count ) {

			int position = SfRsdData<RDICheckAttendance>.GetHeadPosition();
			while( position>0 ) {
				SfICheckAttendance item = SfItemFactory.Find( SfRsdData<RDICheckAttendance>.GetNext(ref position) ) as SfICheckAttendance;
				if( item!=null ) item.onAttendance-=OnAttendance;
			}				
		}
	}	

	public override bool IsCompleted() {
		RDMEtc etc = Data as RDMEtc;
		return etc.Count<=SfICheckAttendance.totalAttendanceCount? true : false;
	}
	
	/// <summary>
	/// The item argument is not consulted; completion depends only on the shared total.
	/// </summary>
	void OnAttendance(SfICheckAttendance i) {
		if( onChangedState!=null ) onChangedState(this);

		// Detaching happens before onCompleted fires, so a completion listener cannot trigger
		// another completion through this handler.
		if( IsCompleted() ) {
			int position = SfRsdData<RDICheckAttendance>.GetHeadPosition();
			while( position>0 ) {
				SfICheckAttendance item = SfItemFactory.Find( SfRsdData<RDICheckAttendance>.GetNext(ref position) ) as SfICheckAttendance;
				if( item!=null ) item.onAttendance-=OnAttendance;
			}
			
			if( onCompleted!=null ) onCompleted(this);
		}		
	}	
		
	public override int GetProgress() {
		return SfICheckAttendance.totalAttendanceCount;
	}
	
	public override string GetProgress(ref float rate) {
		RDMEtc etc = Data as RDMEtc;
		
		// For example, 1 of 5 gives a rate of 0.2 and text "1/5". Any total at or above 5 gives a
		// rate of 1.
		if( SfICheckAttendance.totalAttendanceCount >= etc.Count )
			rate = 1;
		else
			rate = (float)SfICheckAttendance.totalAttendanceCount / (float)etc.Count;		
		
		return string.Format( "{0}/{1}", SfICheckAttendance.totalAttendanceCount, etc.Count );
	}
	
	public override int GetPercentages() {
		RDMEtc etc = Data as RDMEtc;
		if( SfICheckAttendance.totalAttendanceCount >= etc.Count )
			return 100;
		// Integer division rounds down, so 1 of 3 gives 33.
		return SfICheckAttendance.totalAttendanceCount * 100 / etc.Count;
	}
}
