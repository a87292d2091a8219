/*
 * Tracks a mission to hold Count creatures. Progress comes from one Target creature's Amount, or
 * from the static total across all creatures when no target creature resolves. The constructor
 * attaches OnChangeAmount only while the goal is unmet: to the target alone, or to every creature
 * found through the creature data list. Each amount change reports a state change and rechecks
 * completion. On success, the handler detaches from whichever set it was attached to and raises
 * onCompleted. The progress and percentage methods branch on the same target-or-total choice.
 */
using UnityEngine;
using System;

using WelteDor;

internal class SfMGetCreature : SfMission {
	/// <summary>
	/// A null value here means progress is measured on SfICreature.TotalAmount across all
	/// creatures.
	/// </summary>
	SfICreature	target;

	public SfMGetCreature(RDMission data) : base(data) {
		RDMGetCreature getcreature = data as RDMGetCreature;
		// If Target is set but does not resolve to a creature, target stays null and the mission
		// falls back to the total.
		target = getcreature.Target!=null? SfItemFactory.Find( getcreature.Target ) as SfICreature : null;
		if( target!=null ) {
			if( target.Amount<getcreature.Count )
				target.onChangeAmount+=OnChangeAmount;
		} else if( SfICreature.TotalAmount<getcreature.Count ) {

			int position = SfRsdData<RDICreature>.GetHeadPosition();
			while( position>0 ) {
				RDICreature data_item = SfRsdData<RDICreature>.GetNext(ref position);
				SfICreature item = SfItemFactory.Find( data_item ) as SfICreature;
				if( item!=null ) item.onChangeAmount+=OnChangeAmount;
			}				
		}
	}
	
	/// <summary>
	/// Detaches without checking the goal. Removing a delegate that was never added leaves the
	/// delegate unchanged.
	/// </summary>
	public override void Dispose() {
		if( target!=null ) {
			target.onChangeAmount-=OnChangeAmount;
		} else {
			int position = SfRsdData<RDICreature>.GetHeadPosition();
			while( position>0 ) {
				RDICreature data_item = SfRsdData<RDICreature>.GetNext(ref position);
				SfICreature item = SfItemFactory.Find( data_item ) as SfICreature;
				if( item!=null ) item.onChangeAmount-=OnChangeAmount;
			}				
		}
	}	

	public override bool IsCompleted() {
		RDMGetCreature getcreature = Data as RDMGetCreature;
		if( target!=null ) {
			if( target.Amount>=getcreature.Count )
				return true;
		} else if( SfICreature.TotalAmount>=getcreature.Count )
				return true;
		return false;
	}
	
	/// <summary>
	/// Completion is rechecked from current amounts rather than by accumulating diff.
	/// </summary>
	void OnChangeAmount(SfItem item, int diff) {
		if( onChangedState!=null ) onChangedState(this);

		if( IsCompleted() ) {
			if( target!=null )
				target.onChangeAmount-=OnChangeAmount;
			else {
				int position = SfRsdData<RDICreature>.GetHeadPosition();
				while( position>0 ) {
					RDICreature data_item = SfRsdData<RDICreature>.GetNext(ref position);
					SfICreature creature = SfItemFactory.Find( data_item ) as SfICreature;
					if( creature!=null ) creature.onChangeAmount-=OnChangeAmount;
				}			
			}
			if( onCompleted!=null ) onCompleted(this);
		}		
	}	
	
	public override int GetProgress() {
		if( target!=null )
			return target.Amount;
		return SfICreature.TotalAmount;
	}
	
	public override string GetProgress(ref float rate) {
		RDMGetCreature getcreature = Data as RDMGetCreature;
		
		if( target!=null ) {
			if( target.Amount >= getcreature.Count )
				rate = 1;
			else
				rate = (float)target.Amount / (float)getcreature.Count;		
			
			// For example, a target Amount of 2 with Count 5 shows "2/5" with a rate of 0.4.
			return string.Format( "{0}/{1}", target.Amount, getcreature.Count );
		}
		
		if( SfICreature.TotalAmount >= getcreature.Count )
			rate = 1;
		else
			rate = (float)SfICreature.TotalAmount / (float)getcreature.Count;		
		
		return string.Format( "{0}/{1}", SfICreature.TotalAmount, getcreature.Count );
	}
	
	public override int GetPercentages() {
		RDMGetCreature getcreature = Data as RDMGetCreature;
		
		if( target!=null ) {
			if( target.Amount >= getcreature.Count )
				return 100;
			// For example, Amount 3 of Count 8 gives 37.
			return target.Amount * 100 / getcreature.Count;
		}

		if( SfICreature.TotalAmount >= getcreature.Count )
			return 100;
		return SfICreature.TotalAmount * 100 / getcreature.Count;
	}
}
