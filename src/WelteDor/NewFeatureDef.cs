/*
 * Defines bit-flag formats for a table data system, covering conversion, editor display, field and
 * table options, plus the data keys and the table index list.
 */
using System;

namespace WelteDor
{
    [Flags]
    public enum CPlusFormat
    {
        /// <summary>
        /// All is zero, so a HasFlag(CPlusFormat.All) check is true for any value.
        /// </summary>
        All = 0,
        Name = 1,
    }

    [Flags]
    public enum RsdConvertFormat
    {
        None = 0,
        IncludeFieldName = 1,
        NoEncrypt = 2,
        /// <summary>
        /// NotNull is 3, which equals IncludeFieldName | NoEncrypt, so a bitwise test for it
        /// matches that pair.
        /// </summary>
        NotNull = 3,
        Editor = 4,
    }

    public enum RsdData
    {
        VERSION = 1,
        LoginServer,
    }

    [Flags]
    public enum RsdEditorFormat
    {
        /// <summary>
        /// Alignment uses bits 1 to 4, content kinds 256 to 2048, and behaviour options 65536 and
        /// up, so the groups combine in one value without overlapping.
        /// </summary>
        None = 0,
        Left = 1,
        Right = 2,
        Center = 4,
        Text = 256,
        Image = 512,
        Xml = 1024,
        Password = 2048,
        Invisible = 65536,
        NotEdit = 131072,
        RefreshAll = 262144,
        RefreshRow = 524288,
    }

    [Flags]
    public enum RsdFieldFormat
    {
        None = 0,
        Identify = 1,
        Unique = 2,
        NotNull = 4,
        Repetitable = 8,
        /// <summary>
        /// Encrypt and Address sit at 65536 and above, apart from the low constraint bits 1 to 8.
        /// </summary>
        Encrypt = 65536,
        Address = 131072,
    }

    [Flags]
    public enum RsdTableFormat
    {
        None = 0,
        System = 1,
        Server = 2,
        Client = 4,
        Excel = 8,
        DB = 16,
        DefaultOnly = 32,
        /// <summary>
        /// The high options use 65536, 131072 and 524288, and 262144 is not used.
        /// </summary>
        Inactivate = 65536,
        FixedData = 131072,
        NotUniqueName = 524288,
    }

    /// <summary>
    /// Values are sequential from zero: SfRsdData is 0, SfEnumData 59 and RDDef 80, so inserting a
    /// member shifts the value of every member after it.
    /// </summary>
    internal enum RsdTable
    {
        SfRsdData = 0,
        RDMap,
        RDCharacter,
        RDCreature,
        RDEnvironment,
        RDItem,
        RDQuest,
        RDQTutorial,
        RDQAchievement,
        RDQLeaderboard,
        RDIEnvironment,
        RDICreature,
        RDITap,
        RDIGetVitality,
        RDIIncVitalityProductivity,
        RDIDecCooldownTime,
        RDITakingPhoto,
        RDIElf,
        RDIDarkness,
        RDIRandomBox,
        RDICheckAttendance,
        RDIWatchAds,
        RDICoupon,
        RDICouponForItem,
        RDIEtc,
        RDMission,
        RDMLvup,
        RDMUseItem,
        RDMUseSkill,
        RDMMaxVitality,
        RDMGetCreature,
        RDMEtc,
        RDGameDesign,
        RDMainMenuDesign,
        RDInvenDesign,
        RDQTutorialDesign,
        RDStrings,
        RDStringCommon,
        RDStringSystem,
        RDStringWord,
        RDRetCode,
        RDIvItem,
        RDIvQuickSkill,
        RDIvSkill,
        RDIvEnvironment,
        RDIvCreature,
        RDIvAchievement,
        RDIvShop,
        RDMainMenu,
        RDInvenItem,
        RDIvCreatureNormal,
        RDIvCreatureSpecial,
        RDInvenCatalog,
        RDDirectEffect,
        RDLvupFieldObj,
        RDRandomBoxItem,
        RDSpeechBubble,
        RDIntroduction,
        RDQTutorialElement,
        SfEnumData,
        RDTables,
        RDGamePlatform,
        RDNation,
        RDMapType,
        RDCharType,
        RDItemType,
        RDMissionType,
        RDItemParameter,
        RDItemGrade,
        RDItemPrice,
        RDItemExpiration,
        RDItemSupplyOption,
        RDProductivityMethod,
        RDTutorialAction,
        RDButtonStyle,
        RDMessageSeverity,
        RDMsgPopupStyle,
        RDMsgPopupButtons,
        RDTraceCode,
        RDLanguageCode,
        RDDef,
    }
}
