using UnityEngine;
using UnityEngine.UI;
using WelteDor;

/// <summary>
/// 활력 잠금 해제 버튼 클래스.
/// </summary>
public class BtnUnlockByVitality : BtnButton
{
	#region 필드
	/// <summary>
	/// Cost text, filled in by OnLvupItem.
	/// </summary>
	Text needVitalityText;		// 비용 텍스트

	/// <summary>
	/// Vitality needed to unlock. It stays 0 until OnLvupItem runs, so the first OnChangedVitality
	/// call enables the button.
	/// </summary>
	double needVitality = 0.0;	// 잠금 해제에 필요한 제한 활력
	#endregion

	#region 가상 프로퍼티
	public override bool IsUnlockButton
	{
		get { return true; }
	}
	#endregion

	#region 인터페이스
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 제한 활력 갱신 이벤트
		Vitalitys.onChangedVitality += OnChangedVitality;
		// Runs before the cost is known. OnLvupItem corrects the state right after.
		OnChangedVitality(Vitalitys.Vitality);

		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Unlock).ToString());
		// Must exist before OnLvupItem, which writes into it.
		needVitalityText = AddText(GARDETRAResources.Vitality, string.Empty);

		// 레벨 업 이벤트
		Item.onLvup += OnLvupItem;
		// Sets the initial cost and enabled state.
		OnLvupItem(item);

		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// 잠금 아이템 진행
			Item.UnlockByVitality();
		});
	}

	/// <summary>
	/// Detaches from the global vitality event and the item's level-up event.
	/// </summary>
	void OnDestroy()
	{
		// 제한 활력 갱신 이벤트
		Vitalitys.onChangedVitality -= OnChangedVitality;

		// 아이템인 경우
		if (Item != null)
		{
			// 레벨 업 이벤트 제거
			Item.onLvup -= OnLvupItem;
		}
	}
	#endregion

	#region 이벤트 처리
	/// <summary>
	/// 제한 활력 갱신 이벤트 처리
	/// </summary>
	/// <param name="value"></param>
	void OnChangedVitality(double value)
	{
		// 버튼 사용여부 결정
		Enabled = value >= needVitality ? true : false;
	}

	/// <summary>
	/// 아이템 레벨 업 처리.
	/// </summary>
	/// <param name="item">아이템.</param>
	void OnLvupItem(SfItem item)
	{
		// 잠금 해제에 필요한 제한 활력
		needVitality = item.GetVitalityForUnlock();

		// 제한 활력 값
		needVitalityText.text = MyUtils.DoubleToString(needVitality);

		// 버튼 사용여부 결정
		OnChangedVitality(Vitalitys.Vitality);
	}
	#endregion
}
