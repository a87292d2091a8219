/*
 * Tracks a mission that completes when the global Vitalitys.Vitality reaches a threshold stored as
 * a string Value. That string is parsed with MyUtils.StringToDouble on every check. The handler is
 * attached to the static onChangedVitality event regardless of the current value, and Dispose
 * removes it.
 */
using UnityEngine;

using WelteDor;

internal class SfMMaxVitality : SfMission {
	public SfMMaxVitality(RDMission data) : base(data) {
		// Attached even if the threshold is already met, so onCompleted is raised only on the next
		// vitality change.
		Vitalitys.onChangedVitality += OnChangeVitality;
	}
	public override void Dispose() {
		Vitalitys.onChangedVitality -= OnChangeVitality;
	}	
	
	public override bool IsCompleted() {
		RDMMaxVitality param = Data as RDMMaxVitality;
		double vitality = MyUtils.StringToDouble( param.Value );
		return Vitalitys.Vitality >= vitality;
	}
	
	void OnChangeVitality(double value) {
		if( onChangedState!=null ) onChangedState(this);

		RDMMaxVitality param = Data as RDMMaxVitality;
		double vitality = MyUtils.StringToDouble( param.Value );
		
		// Raises onCompleted, then detaches so later changes report nothing.
		if( Vitalitys.Vitality >= vitality ) {
			if( onCompleted!=null ) onCompleted(this);
			Vitalitys.onChangedVitality -= OnChangeVitality;
		}
	}
	
	public override int GetProgress() {
		// A count-style progress value is not tracked here and is always 0; the rate and
		// percentage overloads carry the real progress.
		return 0;
	}
	
	public override string GetProgress(ref float rate) {
		RDMMaxVitality param = Data as RDMMaxVitality;
		double vitality = MyUtils.StringToDouble( param.Value );
		
		if( Vitalitys.Vitality >= vitality )
			rate = 1;
		else rate = (float)(Vitalitys.Vitality/vitality);		

		// Shows the current vitality formatted by MyUtils.DoubleToString against the configured
		// string as written.
		return string.Format( "{0}/{1}", MyUtils.DoubleToString(Vitalitys.Vitality), param.Value );
	}
	
	public override int GetPercentages() {
		RDMMaxVitality param = Data as RDMMaxVitality;
		double vitality = MyUtils.StringToDouble( param.Value );
		
		if( Vitalitys.Vitality >= vitality )
			return 100;
		else return Mathf.FloorToInt((float)(Vitalitys.Vitality*100/vitality));
	}
}
