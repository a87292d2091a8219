using UnityEngine;
using WelteDor;

/// <summary>
/// 레벨업 버튼 클래스.
/// </summary>
public class BtnLvup : BtnButton
{
	#region 가상 프로퍼티
	public override bool IsDefault
	{
		get { return true; }
	}
	#endregion

	#region 인터페이스
	/// <summary>
	/// Skills open a confirmation popup first and level up only when the popup reports OK. Other
	/// items level up as soon as the button is tapped.
	/// </summary>
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);
			
		// 버튼 텍스트 기본값 추가
		AddText(() => RDStringWord.GetAt(StringWord.Lvup).ToString());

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
						// 레벨 업
						item.Lvup();
					}
				};

				// 스킬이 아닌 경우
			}
			else
			{
				// 레벨 업
				item.Lvup();
			}
		});
	}
	#endregion		
}
