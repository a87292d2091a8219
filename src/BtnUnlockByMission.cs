using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelteDor;

/// <summary>
/// 미션 꺠서 잠금 해제 버튼 클래스.
/// </summary>
public class BtnUnlockByMission : BtnButton
{
	#region 필드
	Image btnIcon3;						// 버튼 아이콘 3
	Text btnText3;						// 버튼 텍스트 3

	/// <summary>
	/// The missions that must all be completed. It may be null, in which case the enabled state is
	/// left as set by the base class.
	/// </summary>
	List<SfMission> unlockCondition;	// 잠금 해제 조건
	#endregion

	#region 가상 프로퍼티
	public override bool IsUnlockButton
	{
		get	{ return true; }
	}
	#endregion

	#region 인터페이스
	/// <summary>
	/// Takes a mission list instead of an item. Each mission can add a short text line to the
	/// button.
	/// </summary>
	public override void StartEx(List<SfMission> condition, bool showConditionAtButton)
	{
		// 부모 호출
		base.StartEx(condition, showConditionAtButton);
		
		// 잠금 해제 조건
		this.unlockCondition = condition;

		// 버튼 텍스트 기본값 추가
		AddText(GARDETRAResources.Lock);

		// 미션이 있는 경우
		if (unlockCondition != null)
		{
			// Starts out true, so an empty list enables the button.
			bool enable = true;
			for (int i = 0; i < unlockCondition.Count; ++i)
			{
				// 미션
				SfMission mission = unlockCondition[i];

				// 버튼 텍스트 : 조건이 있는 경우
				if (showConditionAtButton == true)
				{
					// 버튼 텍스트 추가
					AddText(() => mission.GetShortText());
				}

				// 미션이 완료되지 않은 경우
				if (mission.IsCompleted() == false)
				{
					// 미션 완료 이벤트
					mission.onCompleted += OnMissionCompleted;

					// 버튼 사용불가
					enable = false;
				}
			}

			// 버튼 사용여부 결정
			Enabled = enable;
		}
	}

	/// <summary>
	/// Detaches from missions that may outlive this button.
	/// </summary>
	void OnDestroy()
	{
		// 미션 완료 이벤트 제거
		if (unlockCondition != null)
		{
			for (int i = 0; i < unlockCondition.Count; i++)
			{
				SfMission mission = unlockCondition[i];
				mission.onCompleted -= OnMissionCompleted;
			}
		}
	}
	#endregion

	#region 이벤트 처리
	/// <summary>
	/// 미션 완료 이벤트 처리를 합니다.
	/// </summary>
	/// <param name="completed">미션.</param>
	void OnMissionCompleted(SfMission completed)
	{		
		// 미션 완료 이벤트 제거
		completed.onCompleted -= OnMissionCompleted;

		for (int i = 0; i < unlockCondition.Count; i++)
		{
			SfMission mission = unlockCondition[i];

			// 미션이 완료되지 않은 경우
			if (mission.IsCompleted() == false)
			{
				// Any mission still incomplete keeps the button disabled. Only the last completion
				// enables it.
				return;
			}
		}

		// 버튼 사용가능
		Enabled = true;
	}
	#endregion		
}
