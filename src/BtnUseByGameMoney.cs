using UnityEngine;
using WelteDor;

/// <summary>
/// 금/다이아 사용 버튼 클래스.
/// </summary>
public class BtnUseByGameMoney : BtnButton
{
	#region 인터페이스
	/// <summary>
	/// Refreshes the cost text on each level-up, because the price depends on the level.
	/// </summary>
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 시간 인덱스
		timeTextIndex = 0;
			
		// 레벨 업 이벤트
		item.onLvup += OnLvup;
			
		// 버튼 텍스트 기본값 추가
		AddText(() => RDButtonStyle.GetAt((int)ButtonStyle.UseByGameMoney).Name);

		// 금화/보석 보유 정보를 기준으로 버튼 사용가능여부를 판단합니다.
		EnableByGameMoney();
			
		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// The enabled state comes from EnableByGameMoney. The tap performs the purchase.
			item.UseByGameMoney();
		});
	}

	/// <summary>
	/// 레벨업 이벤트 처리를 합니다.
	/// </summary>
	/// <param name="item">아이템.</param>
	void OnLvup(SfItem item)
	{
		// 차감 비용 텍스트 갱신합니다.
		button.multiText[1].RefleshText();
	}

	/// <summary>
	/// Detaches from the item's level-up event as well as from the wallet.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// 레벨 업 이벤트 제거
		if (Item != null)
			Item.onLvup -= OnLvup;
	}
	#endregion		
}
