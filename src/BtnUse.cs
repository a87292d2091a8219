using UnityEngine;
using UnityEngine.UI;
using WelteDor;

/// <summary>
/// 사용 버튼 클래스.
/// </summary>
public class BtnUse : BtnButton
{
	#region 가상 프로퍼티
	/// <summary>
	/// Marks this as a default button.
	/// </summary>
	public override bool IsDefault
	{
		get { return true; }
	}
	#endregion

	#region 인터페이스
	public override void StartEx(SfItem item)
	{
		// 부모 호출
		base.StartEx(item);

		// 시간 인덱스
		timeTextIndex = 0;

		// 스킬의 경우 스프라이트 교체
		if (item.Data.IsSkill == true)
		{
			// Skills use their base item's icon as the button background, with an empty label.
			Image btnBG = button.targetGraphic as Image;
			if (btnBG != null)
			{
				btnBG.sprite = GARDETRAResources.GetSprite(Item.Data.BaseItem.Icon);
			}

			// 버튼 텍스트를 청소합니다.
			AddText(() => string.Empty);
		}
		else
		{
			// 버튼 텍스트 기본값 추가		
			AddText(() => RDButtonStyle.GetAt((int)ButtonStyle.Use).Name);
		}

		// 버튼 터치 이벤트
		button.onClick.AddListener(() =>
		{
			// Uses the item directly, with no cost or availability check here.
			item.Use();
		});
	}
	#endregion		
}
