/*
 * Tracks a mission that completes when skill items have been used Count times in total. The
 * constructor seeds the count with the current UseCount of every skill item in the factory list
 * and attaches OnUse to each of them. Every use event adds one to the count and reports a change.
 * At the goal, the mission raises onCompleted and detaches from every skill item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using WelteDor;

internal class SfMUseSkill : SfMission {
	/// <summary>
	/// Starts as the sum of UseCount over skill items at construction, then grows by one per onUse
	/// event.
	/// </summary>
	int		SkillUseCount		= 0;
	
	public SfMUseSkill(RDMission _data) : base(_data) {
		// Only items present in the factory list at this point receive the handler.
		List<SfItem>.Enumerator it = SfItemFactory.GetEnumerator();
		while( it.MoveNext() ) {
			SfItem item = it.Current;
			if( item.Data.IsSkill ) {
				SkillUseCount += item.UseCount;
				item.onUse+=OnUse;
			}
		}
	}

	public override void Dispose() {
		List<SfItem>.Enumerator it = SfItemFactory.GetEnumerator();
		while( it.MoveNext() ) {
			SfItem item = it.Current;
			if( item.Data.IsSkill ) {
				item.onUse-=OnUse;
			}
		}
	}	

	public override bool IsCompleted() {
		RDMUseSkill useskill = Data as RDMUseSkill;
		if( SkillUseCount >= useskill.Count ) return true;
		return false;
	}
	
	void OnUse(SfItem item) {
		// Adds one for each event, whichever skill item raised it.
		SkillUseCount++;

		if( onChangedState!=null ) onChangedState(this);
		RDMUseSkill useskill = Data as RDMUseSkill;
		
		if( SkillUseCount >= useskill.Count ) {
			// onCompleted is raised before the handlers are removed.
			if( onCompleted!=null ) onCompleted(this);

			List<SfItem>.Enumerator it = SfItemFactory.GetEnumerator();
			while( it.MoveNext() ) {
				SfItem _item = it.Current;
				if( _item.Data.IsSkill ) {
					_item.onUse-=OnUse;
				}
			}
		}
	}
	
	public override int GetProgress() {
		return SkillUseCount;
	}
	
	public override string GetProgress(ref float rate) {
		RDMUseSkill useskill = Data as RDMUseSkill;
		
		if( SkillUseCount >= useskill.Count )
			rate = 1;
		else
			rate = (float)SkillUseCount / (float)useskill.Count;		
		
		return string.Format( "{0}/{1}", SkillUseCount, useskill.Count );
	}
	
	public override int GetPercentages() {
		RDMUseSkill useskill = Data as RDMUseSkill;
		if( SkillUseCount >= useskill.Count )
			return 100;
		// For example, 4 uses of 10 gives 40.
		return SkillUseCount * 100 / useskill.Count;
	}
}
