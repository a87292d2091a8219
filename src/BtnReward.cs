using UnityEngine;
using WelteDor;

/// <summary>
/// 보상 버튼 클래스.
/// </summary>
public class BtnReward : BtnButton
{
	#region 가상 프로퍼티
	/// <summary>
	/// Marks this as a default button.
	/// </summary>
	public override bool IsDefault
	{
		get { return true; }
	}
	#endregion

	#region 인터페이스
	/// <summary>
	/// Only sets the reward label. No click action is added here.
	/// </summary>
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Reward).ToString());
	}
	#endregion		
}
