namespace WelteDor
{
    /// <summary>
    /// Holds 1, which matches LanguageCode.English because LanguageCode counts up from Korean = 0.
    /// </summary>
    public enum Def
    {
        DefaultLanguageCode = 1,
    }

    /// <summary>
    /// Values are implicit and follow declaration order. Inserting a language anywhere but just
    /// before Max shifts every later value.
    /// </summary>
    public enum LanguageCode
    {
        Korean = 0,
        English,
        ChineseSimplified,
        ChineseTraditional,
        Japanese,
        Russian,
        French,
        German,
        Spanish,
        Portuguese,
        Italian,
        Turkish,
        Hindi,
        Thai,
        Indonesian,
        Vietnamese,
        /// <summary>
        /// Max is 16, one past the last language, so it works as a count and loop bound. It is not
        /// a language itself.
        /// </summary>
        Max,
    }

    public enum MsgPopup
    {
        Ok,
        Cancel,
    }

    public enum MsgPopupButtons
    {
        None,
        Ok,
        OkCancel,
        OkClose,
        LvupCancel,
        LvupClose,
        Getting,
        GettingDoubleByAds,
        Seeing,
    }

    public enum MsgPopupStyle
    {
        /// <summary>
        /// Starts at 1, so the default value 0 is not any popup style.
        /// </summary>
        Normal = 1,
        CheckAttendance,
        LoadAndSaveCloud,
        LvupSkill,
        BuyingCreature,
        Event,
        RestBonus,
    }

    public enum ButtonStyle
    {
        /// <summary>
        /// None = 0 is what an unassigned ButtonStyle field holds.
        /// </summary>
        None = 0,
        Unlock,
        UnlockByAds,
        UnlockByVitality,
        UnlockByGameMoney,
        Lvup,
        LvupByAds,
        LvupByVitality,
        LvupByGameMoney,
        Use,
        UseByAds,
        UseByVitality,
        UseByGameMoney,
        Buy,
        BuyByAds,
        BuyByVitality,
        BuyByGameMoney,
        BuyByCash,
        UnlockByMission,
        RewardByGameMoney,
        RewardBySkill,
    }

    public enum RetCode
    {
        /// <summary>
        /// Success is 0 and every failure code is nonzero. New codes must be appended so existing
        /// implicit values stay put.
        /// </summary>
        Success = 0,
        NotDefined,
        // 해제
        Unlocked,
        CannotUnlock,
        // 강화
        CannotLvup,
        CannotLvupMaxLevel,
        // 사용
        CannotUse,
        // 구매
        CannotBuy,
        // 재료 소진
        CannotEnchant,
        EnchantStepNotEnough,
        // 재화 소진
        JewelNotEnough,
        GoldNotEnough,
        // 재사용 대기시간
        InCooldown,
        // 사용 중
        InUse,
        // 최대 유지 개수
        MaxAmountAlready,
        // 활력 소진
        VitalityNotEnough,
        // 보상
        RewardNotFound,
        RewardAlready,
        Failure,
    }

    public enum TraceCode
    {
        /// <summary>
        /// Starts at 1001, well above the RetCode values.
        /// </summary>
        NotDefined = 1001,
    }

    public enum TutorialAction
    {
        IntroPopup = 1,
        MsgPopup,
        BtnClick,
        MissionClear,
        FieldObjActive,
    }

    public enum GamePlatform
    {
        Android = 1,
        IOS,
    }

    public enum Nation
    {
        GLOBAL = 1,
        KOR,
    }

    public enum MapType
    {
        Village = 1,
        Story,
        PvP,
        PvE,
    }

    public enum CharType
    {
        Player = 1,
        Monster,
        Npc,
    }

    public enum ItemType
    {
        /// <summary>
        /// Items are grouped by explicit starting values: 11-12 for field objects and 21 onward for
        /// skills and services.
        /// </summary>
        Environment = 11,
        Creature,

        Tap = 21,               // 탭
        GetVitality,            // 생명력 획득량 증가
        IncVitalityProductivity,// 생산력 향상
        DecCooldownTime,        // 재사용 대기시간 감소
        TakingPhoto,            // 사진 촬영
        Elf,                    // 요정 등장 확률 증가
        Darkness,               // 암흑 등장 확률 증가
        CheckAttendance,        // 출석체크
        WatchAds,               // 광고 시청
        RandomBox,              // 상자 뽑기
        Coupon,                 // 쿠폰 사용
        /// <summary>
        /// The explicit 31 restarts numbering here, so CouponForGold is 32 and CouponForItem is 33.
        /// </summary>
        CouponForJewel = 31,    // 쿠폰 사용 - 보석 증정
        CouponForGold,          // 쿠폰 사용 - 골드 증정
        CouponForItem,          // 쿠폰 사용 - 스킬스크롤 증정

        /// <summary>
        /// Tutorial, Achievement and Leaderboard take 51, 52 and 53.
        /// </summary>
        Tutorial = 51,          // 튜토리얼
        Achievement,            // 업적
        Leaderboard,            // 리더보드

        /// <summary>
        /// Etc and SkillRecharge are both 41, so they compare equal and cannot both be case labels
        /// in one switch. ToString on 41 may return either name. Placing them after 51-53 does not
        /// change their values.
        /// </summary>
        Etc = 41,
        SkillRecharge = 41,     // 스킬 충전
    }

    public enum MissionType
    {
        Lvup = 1,               // 강화
        UseItem,                // 사용
        UseSkill,               // 사용
        MaxVitality,            // 생명력 최대치
        GetCreature,            // 생명체 획득    
        LvupOfEnvironment,      // 환경요소 강화
        Etc,

        /// <summary>
        /// The explicit 8 is where Etc already ends, so numbering stays unbroken.
        /// </summary>
        SharePhoto = 8,         // 사진 공유
        CatchDarkness,          // 암흑 포획
        CatchElf,               // 요정 포획
        CheckAttendance,        // 출석
    }

    public enum ItemParameter
    {
        Amount = 1,             // 수량
        Durability = 2,         // 내구도
    }

    public enum ItemGrade
    {
        Regular = 1,
        Enhanced,
        Rare,
        Legendary,
        Unique,
    }

    public enum ItemPrice
    {
        Jewel = 1,              // 보석
        Gold,                   // 골드
        Cash,                   // 캐시
    }

    public enum ItemExpiration
    {
        LimitedAmount = 1,      // 수량제한
        LimitedDurability,      // 라이프제한
        LimitedPeriod,          // 사용기간제한(시간)
        FixedPeriod,            // 고정기간제한(시간)
    }

    public enum ItemSupply
    {
        InEquipment = 1,        // 장착
        InInventory,            // 인벤토리(소지)
        Use,                    // 사용
        InGiftbox,              // 선물상자
    }

    public enum ItemLimited
    {
        /// <summary>
        /// Values run 1 to 9 in sequence, not as powers of two, so restrictions cannot be combined
        /// with a bitwise OR.
        /// </summary>
        NotEquip = 1,           // 장착불가
        NotSell,                // 판매불가
        NotTrade,               // 거래불가
        NotRepair,              // 수리불가
        NotThrow,               // 버리기 불가
        NotGift,                // 선물불가
        NotSeal,                // 봉인불가
        NotPickup,              // 주우기 불가
        NotDrop,                // 떨구기 불가
    }

    public enum ProductivityMethod
    {
        Manual = 1,             // 원터치
        Auto,                   // 오토
    }

    /// <summary>
    /// Same names and values as SeverityType, so a cast between the two keeps the meaning.
    /// </summary>
    public enum MessageSeverity
    {
        Information = 1,
        Warning,
        Error,
    }

    public enum SeverityType
    {
        Information = 1,
        Warning,
        Error,
    }

    public enum StringSystem
    {
        None = 1,
    }

    public enum StringWord
    {
        /// <summary>
        /// Starts at 1 and numbers the rest implicitly. Adding a word anywhere but the end
        /// renumbers every word after it.
        /// </summary>
        Success = 1,
        Vitality,               // 활력
        Buy,                    // 구매
        Lvup,                   // 강화
        Ads,                    // 광고
        LookingAds,             // 광고 보기
        Level,                  // 레벨
        Hour,                   // 시
        Minute,                 // 분
        Sec,                    // 초
        SumCollection,          // 전체 모으기
        Selection,              // 선택
        Rotation,               // 회전
        Extension,              // 확대
        Reduction,              // 축소
        Activity,               // 활동
        InActivity,             // 활동 중
        Rest,                   // 휴식
        InRest,                 // 휴식 중
        AllRest,                // 전체 휴식
        Share,                  // 공유하기
        Save,                   // 저장하기
        Restoration,            // 복원하기
        Camera,                 // 카메라
        Close,                  // 닫기
        Cloud,                  // 클라우드
        SaveCloud,              // 클라우드 저장
        RestorationCloud,       // 클라우드 불러오기
        Sound,                  // 사운드
        SoundEffect,            // 효과음
        Notice,                 // 공지사항
        Language,               // 언어
        Option,                 // 옵션
        Getting,                // 획득
        Unlock,                 // 개방
        Tap,                    // 단일 클릭
        Ok,                     // 확인
        Cancel,                 // 취소
        Reward,                 // 보상
        CreationNewCreature,    // 생명체 생성
        CreationBonus,          // 생성 보너스
        LoadGameData,           // 게임 기록 불러오기
        SaveGameData,           // 게임 기록 보관하기
        LastSaveDate,           // 최근 저장 날짜
        Attendance,             // 출석
        AttendanceEvent,        // 출석 이벤트
        SkillFreeCharge,        // 스킬 무료 충전
        ExitGame,               // 게임 종료
        MpExitGameDesc,         // 게임을 종료하시겠어요? 진행상황이 저장되지 않을 수 있어요.
        MpRecvVitalityDesc,     // 저장된 게임을 복원하면 오프라인 동안 생긴 활력을 수령할 수 있어요.
        MpLoadCloudDesc,        // 벌레장난은 동일한 계정으로 다른 기기에서 실행되었습니다. 서버로 부터 최근 저장된 기록을 불러옵니다.
        MpSaveCloudDesc,        // 현재 진행상황을 서버에 저장하면 다른 기기에서도 이어서 진행할 수 있어요.
        SaveScreenshot,         // 스크린샷 갤러리 저장
        MpSaveScreenshotDesc,   // 스크린샷을 갤러리에 저장하시겠어요?
        New,                    // 신규
        Having,                 // 보유 중
        CreatureManagement,     // 생명체 관리
        MaxLvupScale,           // 크기
        MpRestBonus,            // 휴식 보상 받아가세요! 이달 멋진 벌레로 성장할 수 있어요~
        Gyro,                   // 자이로
        Review,                 // 리뷰
        Logout,                 // 로그아웃
        Back,                   // 뒤로
        Free,                   // 무료
        MpAllRestDesc,          // 전체 휴식 기능을 이용해 보세요. 생명체들을 원하는 시간동안 휴식하게 할 수 있어요.
        MpSaveCloudSuccess,     // 서버에 저장하였습니다.
        MpSaveCloudFailure,     // 서버 저장에 실패하였습니다. 잠시 후 다시 시도해 주시기 바럽니다.
        RetryConnection,        // 재접속
        MpNonConnection,        // 서버 연결이 불가합니다. 나중에 다시 접속해 주시기를 바랍니다.
        MpRetryConnection,      // 서버 응답이 없습니다. 재접속 하시겠어요?
        GettingDoubleByAds,     // 광고 보상 2배 받기
        Next,                   // 다음
        Max,                    // 최대
        ExitTutorial,           // 튜토리얼 종료
        MpRestartChangeLanguage,// 언어 변경을 위해 게임을 다시 시작해주세요.
        Completed,              // 완료
        Move,                   // 이동
        ActivityCount,          // 활동 횟수
        Seeing,                 // 보기
        ResetSkill,             // 스킬 초기화
        MpResetSkill,           // 스킬 등급 상승 재료는 유지하고 벌레 스킬을 초기화하시겠어요?
        CreatureHelp,           // 도움말
        MpCreatureHelp,         // 1. 벌레들을 쓰다듬어 보세요!!\n2. 벌레들이 가진 특성을 살펴보세요!\n3. 보이지 않는 벌레를 찾으면 좋은 일이 생겨요!\n4. 두 손으로 키즈폰을 쓰다듬어 보세요!
        CameraDescription1,     // One finger moves the camera.
        CameraDescription2,     // Two fingers zoom.
        AchievementPopup_CameraPop_Notice2, // The photo was saved.
    }
}
