using System;
using UnityEngine;
using WelteDor;

/// <summary>
/// 금화 또는 보석 보상 버튼 클래스.
/// </summary>
public class BtnRewardByGameMoney : BtnButton
{
	#region 인터페이스
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// If the reward is missing or of another type, no icon is shown and the amount displayed
		// is 0.
		Sprite iconSprite = null;
		int resultValue = 0;

		// 보상
		RDQuest quest = Item.Data as RDQuest;
		// Item.Data is assumed to be an RDQuest. If it is not, the cast gives null and this access
		// throws.
		if (quest.Reward != null)
		{
			// 결과 보상
			RDICoupon result = quest.Reward as RDICoupon;
			if (result != null)
			{
				// 골드
				if (result.Type.Index == (int)ItemType.CouponForGold) iconSprite = GARDETRAResources.Gold;
				// 보석
				else if (result.Type.Index == (int)ItemType.CouponForJewel) iconSprite = GARDETRAResources.Jewel;

				// 결과
				resultValue = result.Value;
			}
		}

		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Reward).ToString());
		// This text is a fixed string built once. Later reward changes are not reflected.
		AddText(iconSprite, resultValue.ToString());
	}
	#endregion		
}
