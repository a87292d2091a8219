using UnityEngine;
using WelteDor;

/// <summary>
/// 금/다이아 잠금 해제 버튼 클래스.
/// </summary>
public class BtnUnlockByGameMoney : BtnButton
{
	#region 가상 프로퍼티
	/// <summary>
	/// Marks this as an unlock button.
	/// </summary>
	public override bool IsUnlockButton
	{
		get { return true; }
	}
	#endregion

	#region 인터페이스
	/// <summary>
	/// The enabled state follows gold and gem holdings through EnableByGameMoney. A tap calls
	/// UnlockByGameMoney.
	/// </summary>
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Unlock).ToString());

		// 금화/보석 보유 정보를 기준으로 버튼 사용가능여부를 판단합니다.
		EnableByGameMoney();

		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// 잠금 아이템 진행
			Item.UnlockByGameMoney();
		});
	}
	#endregion		
}
