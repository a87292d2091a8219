using UnityEngine;
using UnityEngine.UI;
using WelteDor;

/// <summary>
/// 제한 활력 효과 사용 버튼 클래스.
/// </summary>
public class BtnUseByVitality : BtnButton
{
	#region 필드
	/// <summary>
	/// The third text line holds the numeric cost.
	/// </summary>
	Text needVitalityText;		// 비용 텍스트

	/// <summary>
	/// Vitality needed for a single use. It stays 0 until OnLvupItem runs.
	/// </summary>
	double needVitality = 0.0;	// 사용에 필요한 제한 활력
	#endregion

	#region 인터페이스
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 제한 활력 갱신 이벤트
		Vitalitys.onChangedVitality += OnChangedVitality;
		// Runs before the cost is computed. OnLvupItem sets the final enabled state.
		OnChangedVitality(Vitalitys.Vitality);

		// 시간 인덱스
		timeTextIndex = 0;

		// 레벨 업 이벤트
		Item.onLvup += OnLvupItem;

		// 버튼 텍스트 기본값 추가
		AddText(() => RDButtonStyle.GetAt((int)ButtonStyle.UseByVitality).Name);
		AddText(GARDETRAResources.Vitality);
		// Must be created before OnLvupItem writes the cost into it.
		needVitalityText = AddText(string.Empty);

		// Computes the cost for the current level.
		OnLvupItem(item);

		// 버튼 터치 이벤트
		Button button = transform.GetComponent<Button>();
		button.onClick.AddListener(() =>
		{
			// Uses the item once per tap, spending vitality.
			Item.UseByVitality();
		});
	}

	/// <summary>
	/// Detaches from the global vitality event and the item's level-up event.
	/// </summary>
	void OnDestroy()
	{
		// 제한 활력 갱신 이벤트
		Vitalitys.onChangedVitality -= OnChangedVitality;

		// 레벨 업 이벤트 제거
		if (Item != null)
			Item.onLvup -= OnLvupItem;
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
		// 사용에 필요한 제한 활력
		needVitality = item.GetVitalityForUse();

		// 제한 활력 값
		needVitalityText.text = MyUtils.DoubleToString(needVitality);

		// 버튼 사용여부 결정
		OnChangedVitality(Vitalitys.Vitality);
	}
	#endregion		
}
