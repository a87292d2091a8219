using UnityEngine;
using WelteDor;

/// <summary>
/// 잠금 해제 버튼 클래스.
/// </summary>
public class BtnUnlock : BtnButton
{
	#region 가상 프로퍼티
	/// <summary>
	/// Marks this as an unlock button and a default button.
	/// </summary>
	public override bool IsUnlockButton
	{
		get { return true; }
	}
	public override bool IsDefault
	{
		get { return true; }
	}
	#endregion

	#region 인터페이스
	/// <summary>
	/// Unlocks directly on tap, with no cost check in this class.
	/// </summary>
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Unlock).ToString());

		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// 잠금 아이템 진행
			Item.Unlock();
		});
	}
	#endregion		
}
