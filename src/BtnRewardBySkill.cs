using System;
using UnityEngine;
using WelteDor;

/// <summary>
/// 스킬 보상 버튼 클래스.
/// </summary>
public class BtnRewardBySkill : BtnButton
{
	#region 인터페이스
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 버튼 텍스트 기본값 추가
		AddText(() => GetText());
	}
	#endregion

	#region 메소드
	/// <summary>
	/// 버튼 텍스트를 취득합니다.
	/// </summary>
	/// <returns></returns>
	string GetText()
	{
		// 보상
		RDQuest quest = Item.Data as RDQuest;
		// With no reward, the label is empty.
		if (quest.Reward != null)
		{
			// 보상 아이템 설명
			string result = quest.Reward.Desc;

			// 설명이 구성되어있는 경우
			int index = result.IndexOf('\t');
			// Keeps only the part after the first tab. For example, "A\tB" shows "B". Without a
			// tab, the whole description is used.
			if (index != -1)
			{
				result = result.Substring(index + 1);
			}
			return result.ToString();
		}
		return string.Empty;
	}
	#endregion		
}
