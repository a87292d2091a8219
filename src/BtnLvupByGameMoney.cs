using UnityEngine;
using WelteDor;

/// <summary>
/// 금/다이아 레벨업 버튼 클래스.
/// </summary>
public class BtnLvupByGameMoney : BtnButton
{
	#region 인터페이스
	/// <summary>
	/// Sets up the text, the enabled state from gold and gems, and the level-up handler before any
	/// tap can reach the click listener.
	/// </summary>
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Lvup).ToString());

		// 금화/보석 보유 정보를 기준으로 버튼 사용가능여부를 판단합니다.
		EnableByGameMoney();

		// 레벨업 이벤트
		item.onLvup += OnLvup;
		// Runs the handler once now, so an item that is already at its last level shows MAX
		// straight away.
		OnLvup(item);

		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// 스킬인 경우
			if (item.Data.BaseItem.IsSkill == true)
			{
				// 마지막 레벨이 아닌 경우
				if (item.Level < item.Data.MaxLevel ||
					item.Data.NextItem != null)
				{
					// 메시지 팝업
					MsgPopup.Show(RDMsgPopupStyle.GetAt(MsgPopupStyle.LvupSkill), RDMsgPopupButtons.GetAt(MsgPopupButtons.LvupCancel), item);

					// 버튼 터치 이벤트
					MsgPopup.onClick += (ok) =>
					{
						// 확인 버튼인 경우
						if (ok == true)
						{
							// 금화/보석으로 레벨 업
							item.LvupByGameMoney();
						}
					};
					// Returning here keeps the direct level-up below from also running. For skills
					// it waits for the popup confirmation.
					return;
				}
			}

			// 금화/보석으로 레벨 업
			item.LvupByGameMoney();
		});
	}

	/// <summary>
	/// 레벨 업 이벤트 처리를 합니다.
	/// </summary>
	/// <param name="item">아이템.</param>
	private void OnLvup(SfItem item)
	{
		// 마지막 레벨인 경우
		if (item.Level >= item.Data.MaxLevel &&
			item.Data.NextItem == null)
		{
			// 레벨 업 이벤트 제거
			item.onLvup -= OnLvup;

			// 금화/보석 보유 정보 갱신 이벤트 제거
			GameMoney.onChangedJewel -= OnChangedGameMoney;
			// At the final level, the handlers stay unsubscribed, so later money changes cannot
			// re-enable the button.
			GameMoney.onChangedGold -= OnChangedGameMoney;

			// 버튼 사용가능 설정
			Enabled = false;

			// 버튼 텍스트 변경 ("MAX" 로 변경)
			button.multiText[0].SetText(() => RDStringWord.GetAt(StringWord.Max));

			// 차감 비용 텍스트 감춤
			button.multiText[1].transform.parent.gameObject.SetActive(false);

			// 마지막 레벨이 아닌 경우
		}
		else
		{
			// 차감 비용 텍스트 : 레벨에 따라 갱신
			button.multiText[1].RefleshText();
		}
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
