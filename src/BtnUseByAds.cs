using System;
using UnityEngine;
using UnityEngine.UI;
using WelteDor;
using UnityEngine.Advertisements;

/// <summary>
/// 광고 보고 사용 버튼 클래스.
/// </summary>
public class BtnUseByAds : BtnButton
{
	#region 인터페이스
	/// <summary>
	/// Skills show their icon and name. Other items show a watch-ad label.
	/// </summary>
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 스킬의 경우 스프라이트 교체
		if (item.Data.IsSkill == true)
		{
			Image btnBG = button.targetGraphic as Image;
			if (btnBG != null)
			{
				btnBG.sprite = GARDETRAResources.GetSprite(Item.Data.BaseItem.Icon);
			}

			// 시간 인덱스
			timeTextIndex = 0;

			// 버튼 텍스트 기본값 추가
			AddText(() => Item.Data.Name);
		}
		else
		{
			// 시간 인덱스
			timeTextIndex = 0;

			// 버튼 텍스트 기본값 추가
			AddText(() => RDStringWord.GetAt(StringWord.LookingAds).ToString());
		}

		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// 미사용 상태인 경우
			if (Item.State == SfItem.ItemState.None)
			{
				// 변신 스킬인 경우
				if (item.Data.Type.Index == (int)ItemType.SkillRecharge)
				{
					// This item type asks for confirmation before the ad is shown.
					MsgPopup.Show(RDStringWord.GetAt(StringWord.ResetSkill).ToString(),
								  RDStringWord.GetAt(StringWord.MpResetSkill).ToString(),
								  RDMsgPopupButtons.GetAt(MsgPopupButtons.Seeing));

					MsgPopup.onClick += (ok) =>
					{
						// 확인 버튼인 경우
						if (ok == true)
						{
							ShowAds();
						}
					};

					// 일반 아이템	
				}
				else
				{
					// Only items in the UnUse state react to a tap.
					ShowAds();
				}
			}
		});
	}

	/// <summary>
	/// 광고 보고 사용합니다.
	/// </summary>
	void ShowAds()
	{
		// 인터넷 상태가 좋은 경우
		if (GARDETRAApplication.internetReachability == true)
		{
			// 버튼 사용이 가능한 경우
			if (Enabled == true)
			{
				// The item is used only after a finished ad while online and enabled.
				InterAds.Show(result =>
				{
					// 광고 보기가 성공한 경우
					if (result == ShowResult.Finished)
					{
						if (SfIWatchAds.Instance != null)
						{
							// The watch-ads counter is advanced only when its singleton exists.
							SfIWatchAds.Instance.Use();
						}

						// 아이템 사용
						Item.Use();

						// 사용시간과 지속시간을 확인해서 사용하는 버튼입니다.
						CheckCooldownTimeAndDuration();
					}
				});
			}

			// 인터넷 상태가 좋지 않은 경우
		}
		else
		{
			// When offline, the player is asked to retry the connection.
			MsgPopup.Show(null, RDStringWord.GetAt(StringWord.MpRetryConnection).ToString(), RDMsgPopupButtons.GetAt(MsgPopupButtons.Ok));
		}
	}
	#endregion		
}
