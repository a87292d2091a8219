/*
 * Lists per-screen control identifiers and service commands as plain enums numbered from zero in
 * declaration order.
 */
namespace WelteDor
{
    // =====================================================
    // 1. 창 식별자
    // 콤보박스 인덱스 -> 001, Intro 등 문자열로 대체할 수도 있으나 OnData 에서 switch 문에 사용하므로 enum 이 효율적이다.
    // =====================================================

    public enum IntroScreen
    {
        Next,
        Exit,
    }

    public enum UserLogin
    {
        Login,
        Close,
    }

    /// <summary>
    /// Members after the blank line continue the count: Selection is 0 through Close at 4, and
    /// CharList is 5.
    /// </summary>
    public enum CharSelection
    {
        Selection,
        Creation,
        Deletion,
        Option,
        Close,

        CharList,
    }

    public enum CharCreation
    {
        Creation,
        Close,
    }

    public enum CharChatting
    {
        General,
        Close,

        ChatList,
    }

    public enum CharStatus
    {
        Close,

        SkillList,
    }

    public enum CharInventory
    {
        Close,
        
        ItemData,
        WasteBasket,
    }

    /// <summary>
    /// Close is 0, ItemData 1, WasteBasket 2, then Level 3, Exp 4 and Status 5, so reordering any
    /// member changes every later value.
    /// </summary>
    public enum CharEquipment
    {
        Close,

        ItemData,
        WasteBasket,

        Level,
        Exp,
        Status,
    }

    public enum ChannelSelection
    {
        Selection,
        Close,

        ChannelList,
    }

    public enum WorldScreen
    {
        Close,

        ObjList,
    }
    
    public enum SystemMenu
    {
        Exit,
    }

    // =====================================================
    // [] 서비스 정의
    // =====================================================
    public enum SysCommand
    {
        /// <summary>
        /// Values run 0 to 7 as request and result pairs, so each request is even and its result is
        /// the next odd number.
        /// </summary>
        Connect,
        Connected,
        Disconnect,
        Disconnected,
        Enable,
        Enabled,
        Disable,
        Disabled,
    }
}
