using UnityEngine;
using WelteDor;

/// <summary>
/// MsgPopup과 같이 사용되는 일반 팝업으로 메시지 뿐이 띄우지 못한다.
/// </summary>
class MpNormal : MsgPopup.Handler
{
    /// <summary>
    /// Empty on purpose; all content, button and resize handling comes from the base Handler.Show.
    /// </summary>
    public MpNormal()
    {

    }
}
