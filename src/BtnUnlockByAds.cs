using UnityEngine;
using WelteDor;
using UnityEngine.Advertisements;

/// <summary>
/// 광고 보고 잠금 해제 버튼 클래스.
/// </summary>
public class BtnUnlockByAds : BtnButton
{
	#region 가상 프로퍼티
	/// <summary>
	/// The ad button unlocks only after a finished ad.
	/// </summary>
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

		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Unlock).ToString());
		AddText(() => RDStringWord.GetAt(StringWord.LookingAds).ToString());

		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// 인터넷 상태가 좋은 경우
			if (GARDETRAApplication.internetReachability == true)
			{
				// 버튼 사용이 가능한 경우
				if (Enabled == true)
				{
					// Shown only when online and enabled. Skipped or failed ads do not unlock.
					InterAds.Show(result =>
					{
						// 광고 보기가 성공한 경우
						if (result == ShowResult.Finished)
						{
							if (SfIWatchAds.Instance != null)
							{
								// The watch-ads counter is advanced only when its singleton
								// exists.
								SfIWatchAds.Instance.Use();
							}

							// 잠금 아이템 진행
							Item.Unlock();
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
		});
	}
	#endregion		
}
