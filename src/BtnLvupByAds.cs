using UnityEngine;
using WelteDor;
using UnityEngine.Advertisements;

/// <summary>
/// 광고 보고 레벨업 버튼 클래스.
/// </summary>
public class BtnLvupByAds : BtnButton
{
	#region 인터페이스
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Lvup).ToString());
		// The second text line marks this level-up as paid for by watching an ad.
		AddText(() => RDStringWord.GetAt(StringWord.LookingAds).ToString());
			
		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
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
						// 인터넷 상태가 좋은 경우
						if (GARDETRAApplication.internetReachability == true)
						{
							// 버튼 사용이 가능한 경우
							if (Enabled == true)
							{
								// The ad runs only after the player confirms, the connection check
								// passes and the button is enabled. The level-up happens only when
								// the ad result is Finished.
								InterAds.Show(result =>
								{
									// 광고 보기가 성공한 경우
									if (result == ShowResult.Finished)
									{
										// The watch-ads counter is advanced only when its
										// singleton exists. The level-up itself does not depend on
										// it.
										if (SfIWatchAds.Instance != null)
										{
											SfIWatchAds.Instance.Use();
										}

										// 레벨 업
										Item.Lvup();
									}
								});
							}

							// 인터넷 상태가 좋지 않은 경우
						}
						else
						{
							// With no connection, a retry-connection message is shown and no ad
							// plays.
							MsgPopup.Show(null, RDStringWord.GetAt(StringWord.MpRetryConnection).ToString(), RDMsgPopupButtons.GetAt(MsgPopupButtons.Ok));
						}
					}
				};
				// 스킬이 아닌 경우
			}
			else
			{
			}
		});
	}
	#endregion		
}
