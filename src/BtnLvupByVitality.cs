using UnityEngine;
using WelteDor;

/// <summary>
/// 활력 레벨업 버튼 클래스.
/// </summary>
public class BtnLvupByVitality : BtnButton
{
	#region 필드
	/// <summary>
	/// Shows the number of levels gained per tap, for example "+5".
	/// </summary>
	UIText lvupScaleText;	// 레벨 업 레벨 수 텍스트
	UIText needVitalityText;// 비용 텍스트

	/// <summary>
	/// Vitality needed for lvupScaleReal levels. The button is enabled only while the current
	/// vitality is at least this amount.
	/// </summary>
	double needVitality = 0.0;				// 레벨업에 필요한 제한 활력
	/// <summary>
	/// The requested number of levels per tap. A value of -1 makes OnChangedVitality recompute it
	/// on every vitality change.
	/// </summary>
	int lvupScale = 1;						// 레벨 업 레벨수
	/// <summary>
	/// The requested scale as reduced by GetVitalityForLvup. For example, a request of 10 becomes 3
	/// if growth stops after 3 levels.
	/// </summary>
	int lvupScaleReal = 1;					// 레벨 업 레벨수 (자동으로 최대 레벨수를 취득하기 때문에 성장 중지 시점을 찾고,
											// 이를 보정한 레벨업 레벨수를 저장합니다.				
	#endregion

	#region 인터페이스
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 제한 활력 갱신 이벤트
		Vitalitys.onChangedVitality += OnChangedVitality;
		// Called before the texts exist, so it must not refresh text while lvupScale is not -1.
		OnChangedVitality(Vitalitys.Vitality);

		// 레벨 텍스트 추가
		lvupScaleText = AddText(GARDETRAResources.Lvup, () => "+" + lvupScaleReal.ToString());

		// The cost text reads needVitality on each refresh, so OnChangeLvupScale updates the value
		// first and then refreshes.
		needVitalityText = AddText(GARDETRAResources.Vitality, () => MyUtils.DoubleToString(needVitality));

		// 레벨 업 이벤트
		Item.onLvup += OnLvupItem;
		// Enchanting also changes the cost, so it shares the level-up handler.
		Item.onEnchant += OnLvupItem;

		// Computes the first cost and scale now that both texts exist.
		OnLvupItem(item);

		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// 버튼 사용이 가능한 경우
			if (Enabled == true)
			{
				// 스킬인 경우
				if (item.Data.BaseItem.IsSkill == true)
				{
					// 메시지 팝업
					MsgPopup.Show(RDMsgPopupStyle.GetAt(MsgPopupStyle.LvupSkill), RDMsgPopupButtons.GetAt(MsgPopupButtons.LvupCancel), item);

					// 버튼 터치 이벤트
					MsgPopup.onClick += (ok) =>
					{
						// 확인 버튼인 경우
						if (ok == true)
						{
							// Levels up one at a time, lvupScaleReal times. The value is read when
							// the confirmation arrives, not when the tap happened.
							for (int i = lvupScaleReal; i > 0; --i)
							{
								// 레벨 업
								item.LvupByVitality();
							}
						}
					};
					// 스킬이 아닌 경우
				}
				else
				{
					for (int i = lvupScaleReal; i > 0; --i)
					{
						// 레벨 업
						item.LvupByVitality();
					}
				}
			}
		});
	}

	/// <summary>
	/// Re-checks affordability every frame, in addition to the vitality-change event.
	/// </summary>
	void Update()
	{
		if (button != null)
		{
			if (Vitalitys.Vitality >= needVitality)
				Enabled = true;
			else
				Enabled = false;
		}
	}

	void OnDestroy()
	{
		// 제한 활력 갱신 이벤트
		Vitalitys.onChangedVitality -= OnChangedVitality;

		// 레벨 업, 강화 이벤트 제거
		if (Item != null)
		{
			Item.onLvup -= OnLvupItem;
			Item.onEnchant -= OnLvupItem;
		}
	}

	/// <summary>
	/// 인터확률 요소의 텍스트 레벨업 레벨 수를 변경합니다.
	/// </summary>
	/// <param name="scale">변경 레벨업 레벨 수.</param>
	public override void OnChangeLvupScale(int scale)
	{
		// 레벨업 레벨수 갱신
		lvupScale = lvupScaleReal = scale;

		// 레벨 업 성장중지 레벨에 의한 레벨 업 레벨 수 보정
		needVitality = Item.GetVitalityForLvup(ref lvupScaleReal);

		// 버튼 텍스트 갱신
		lvupScaleText.RefleshText();
		// Both texts are refreshed after the cost has been recomputed, so they show the adjusted
		// level count and its cost.
		needVitalityText.RefleshText();

		// 버튼 사용여부 결정
		Enabled = Vitalitys.Vitality >= needVitality ? true : false;
	}

	/// <summary>
	/// 제한 활력 갱신 이벤트 처리
	/// </summary>
	/// <param name="value"></param>
	void OnChangedVitality(double value)
	{
		// 레벨업 레벨수가 명시되지 않은 경우 
		if (lvupScale == -1)
		{
			// 레벨업 레벨수에 따른 버튼 사용여부 변경
			OnChangeLvupScale(lvupScale);
		}

		// 버튼 사용여부 결정
		Enabled = value >= needVitality ? true : false;
	}

	/// <summary>
	/// 아이템 레벨 업 처리.
	/// </summary>
	/// <param name="item">아이템.</param>
	void OnLvupItem(SfItem item)
	{
		// 버튼 텍스트를 갱신합니다.
		OnChangeLvupScale(lvupScale);
	}
	#endregion		
}
