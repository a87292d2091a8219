/*
 * Declares the game's design data rows as SfRsdData subclasses, each tagged with RsdTable
 * attributes; most carry only fields, and a few add behavior. Init overrides build derived state
 * from other tables: RDLevel turns per-level requirements into running totals, which its binary
 * search Find depends on, and the reward and random-box types gather every RDRandomBoxItem whose
 * Group matches theirs and then pick one at random, weighted by Prob. Valid overrides adjust a
 * field value while it is checked: they replace a Type made for another table with the category of
 * the row's own table, or fill an empty BaseItem. RDIEnvironment.InitLvupScale turns level
 * thresholds into cost ratios.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using StringKey = System.String;
using UnityEngine;

namespace WelteDor
{
    [RsdTable(RsdTableFormat.None, 1, 65535, 999, sortingLayer = 7)]
    public class RDGameDesign : SfRsdData { }
	
    [RsdTable(RsdTableFormat.Inactivate, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDGameDesign")]
	public class RDLevel : SfRsdData
	{
        /// <summary>
        /// Total experience needed to finish this level, as a running sum of NeedEXP from the first
        /// row to this one. It is not serialized and is rebuilt by Init, which forces the last
        /// row's value to Int64.MaxValue.
        /// </summary>
        [NonSerialized, RsdFieldEditor(RsdEditorFormat.NotEdit, 50)] public Int64 CumulativeEXP;//누적경험치
        [RsdFieldEditor(RsdEditorFormat.RefreshAll, 50)] public Int64 NeedEXP;//요구 경험치

        /// <summary>
        /// Recomputes the running totals from this row to the last row of the table, starting from
        /// the previous row's total (0 when there is none). Example: NeedEXP 100, 200 and 300 for
        /// rows 1 to 3 gives totals 100, 300 and 600. The last row is then stretched so its total
        /// is Int64.MaxValue while its lower bound (300 here) stays the same. Any larger experience
        /// therefore falls into the top level.
        /// </summary>
        public override void Init()
		{
			base.Init();
			
			RDLevel preLevel = SfRsdData<RDLevel>.GetAt(Index - 1);
			RDLevel level = null;
			Int64 cumulative = (preLevel != null) ? preLevel.CumulativeEXP : 0;
			int maxIndex = SfRsdData<RDLevel>.GetTable().maxIndex;
			
			for (int i = Index; i <= maxIndex; i++)
			{
				level = SfRsdData<RDLevel>.GetAt(i);
				level.CumulativeEXP = level.NeedEXP + cumulative;
				cumulative = level.CumulativeEXP;
            }
			
			// Raising NeedEXP by the same amount that CumulativeEXP is raised keeps CumulativeEXP
			// - NeedEXP, the level's lower bound, unchanged.
			level.NeedEXP += Int64.MaxValue - level.CumulativeEXP;
            level.CumulativeEXP = Int64.MaxValue;
        }

        /// <summary>
        /// Returns the level whose range (CumulativeEXP - NeedEXP, CumulativeEXP] holds exp, found
        /// by a binary search over row indices. It depends on Init having set ascending totals.
        /// With totals 100, 300 and Int64.MaxValue, exp 150 gives row 2 and exp 100 gives row 1,
        /// because the upper bound belongs to the level. Exp at or below the first level's lower
        /// bound returns row 1, and a table whose maxIndex is 0 returns null.
        /// </summary>
        public static RDLevel Find(Int64 exp)
        {
            int bottom = 0;
            int top = SfRsdData<RDLevel>.GetTable().maxIndex;
            RDLevel outLevel = null;

            while (bottom < top)
            {
                // Rounds the midpoint up, so middle is always greater than bottom. Setting bottom
                // to middle below therefore always moves the search, and index 0 is never read.
                int middle = top - (top - bottom) / 2;
                RDLevel cLevel = SfRsdData<RDLevel>.GetAt(middle);

                // Exp is past this level, so this row becomes the best answer so far and the lower
                // end of the search moves up to it.
                if (exp > cLevel.CumulativeEXP)//누적 경험치보다 크다
                {
                    bottom = middle;
                    outLevel = cLevel;
                }
                else
                {
                    // The lower bound is exclusive: exp equal to CumulativeEXP - NeedEXP belongs
                    // to the level below, whose total it equals.
                    if (exp > (cLevel.CumulativeEXP - cLevel.NeedEXP))//요구 경험치 범위 안에 있는지
                    {
                        outLevel = cLevel;
                        break;
                    }
                    else
                    {
                        // With no lower level found yet, the search goes on below.
                        if (outLevel != null && outLevel.CumulativeEXP >= exp)
                            break;

                        // Exp is below this level, so bottom steps up by one, that row becomes the
                        // candidate, and top narrows to middle. On a later pass the check above
                        // ends the search once the candidate's total reaches exp. Trace for exp 50
                        // with totals 100, 300 and Int64.MaxValue: middle 2 misses, the candidate
                        // becomes row 1 with top 2, then middle is 2 again and row 1 (total 100)
                        // is returned.
                        outLevel = SfRsdData<RDLevel>.GetAt(++bottom);
                        top = middle;
                    }
                }
            }

            return outLevel;
        }
    }

    [RsdTable(RsdTableFormat.None, 1, 65535, 999)]
    public class RDMainMenuDesign : RDGameDesign { }

    [RsdTable(RsdTableFormat.None, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDMainMenuDesign")]
    public class RDIvItem : SfRsdData
    {
        [RsdField(RsdFieldFormat.NotNull)] public RDItem Item;
        public List<RDMission> UnlockCondition;
        public bool ShowCondition;
        public bool ShowConditionAtButton;
        public RDButtonStyle UnlockBT;
        public String UnlockBTSound;
        [RsdField(RsdFieldFormat.NotNull)] public RDButtonStyle ActionBT;
        public String ActionBTSound;
        public RDMsgPopupStyle Popup;
        public bool Hide;
    }

    /// <summary>
    /// These six tables reuse RDIvItem's fields unchanged and differ only in their attribute.
    /// </summary>
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)] public class RDIvQuickSkill : RDIvItem {}
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)] public class RDIvSkill : RDIvItem {}
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIvEnvironment : RDIvItem {}
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIvCreature : RDIvItem {}
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIvAchievement : RDIvItem {}
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIvShop : RDIvItem { }


	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDMainMenuDesign")]
	public class RDMainMenu : SfRsdData
	{
		public String	Tab;
		public bool		IncludeQuickSlot;
		public String	Catalog;
    }
	
    [RsdTable(RsdTableFormat.None, 1, 65535, 999)]
	public class RDInvenDesign		: RDGameDesign {}
	
    [RsdTable(RsdTableFormat.None, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDInvenDesign")]
	public class RDInvenItem : SfRsdData
	{
		[RsdField(RsdFieldFormat.NotNull)] public RDICreature Item;
    }
	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)]
	public class RDIvCreatureNormal : RDInvenItem {}

    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)]
	public class RDIvCreatureSpecial : RDInvenItem {}
	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDInvenDesign")]
	public class RDInvenCatalog : SfRsdData
	{
		public String	Tab;
		public String	Catalog;
    }

    [RsdTable(RsdTableFormat.None, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDGameDesign")]
    public class RDDirectEffect : SfRsdData {}
	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDDirectEffect")]
	public class RDLvupFieldObj : SfRsdData
	{
		[RsdField(RsdFieldFormat.NotNull)] public RDIEnvironment Target;
		public int		Level;
		public String	Obj;
		public bool		IsHide;
		public float	Delay;
    }

    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDGameDesign")]
    public class RDRandomBoxItem : SfRsdData
    {
        public int Group;
        public int Prob;
        public List<RDItem> Item;
    }

    /// <summary>
    /// Speech bubble settings whose reward is drawn from the RDRandomBoxItem rows that share its
    /// RewardGroup.
    /// </summary>
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDGameDesign")]
    public class RDSpeechBubble : SfRsdData
    {
        public int Interval;
        public int IntervalOffset;
        public float Duration;
        public String Target;
        public int RewardGroup;
        public bool Enabled;

        /// <summary>
        /// RDRandomBoxItem rows whose Group equals RewardGroup, gathered by Init in table order.
        /// </summary>
        [NonSerialized] private List<RDRandomBoxItem> rewards;
        /// <summary>
        /// Sum of Prob over rewards, kept at 1 or more; it sets the upper end of the draw in
        /// Rewards.
        /// </summary>
        [NonSerialized] private int totalRewardProbs;
        /// <summary>
        /// Static, so one generator is shared by every RDSpeechBubble.
        /// </summary>
        [NonSerialized] private static System.Random randomBoxRandom = new System.Random();
        [NonSerialized] public Transform[] TargetObj;

        /// <summary>
        /// Rebuilds rewards by scanning the whole RDRandomBoxItem table. Because the list is reused
        /// with Clear, a repeated Init does not add duplicates. Init must run before Rewards is
        /// read, since it creates the list.
        /// </summary>
        public override void Init()
        {
            if (rewards == null)
            {
                rewards = new List<RDRandomBoxItem>();
            }
            else
            {
                rewards.Clear();
            }

            this.totalRewardProbs = 0;

            int index = SfRsdData<RDRandomBoxItem>.GetHeadPosition();
            // GetNext advances index, and the walk ends once index is no longer positive.
            while (index > 0)
            {
                RDRandomBoxItem item = SfRsdData<RDRandomBoxItem>.GetNext(ref index);

                if (item.Group == this.RewardGroup)
                {
                    this.rewards.Add(item);
                    this.totalRewardProbs += item.Prob;
                }
            }

            // A total of 0, from no matching rows or from all-zero Prob values, is raised to 1, so
            // the draw in Rewards then always yields 1.
            if (totalRewardProbs == 0)
            {
                totalRewardProbs = 1;
            }
        }

        /// <summary>
        /// Each read makes a new weighted draw: value is uniform in 1 to the total, and the first
        /// row whose running Prob sum reaches value is returned. Example: Prob 10, 30 and 60 (total
        /// 100) with value 25 give running sums 10 then 40, so the second row is returned; values 1
        /// to 10 pick the first and 41 to 100 pick the third. It returns null when the group is
        /// empty.
        /// </summary>
        public RDRandomBoxItem Rewards
        {
            get
            {
                if (this.rewards.Count <= 0) return null;

                // Next excludes its upper bound, hence the +1.
                int value = randomBoxRandom.Next(1, this.totalRewardProbs + 1);

                int start = 0;

                for (int i = 0; ; )
                {
                    start += this.rewards[i].Prob;

                    if (value <= start)
                        return this.rewards[i];

                    // The loop breaks only when value exceeds every running sum, as when all Prob
                    // values are 0 and the total was raised to 1. The last row is then returned.
                    if (++i >= this.rewards.Count)
                        break;
                }

                // nothing
                return this.rewards[this.rewards.Count - 1];
            }
        }
    }

    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDGameDesign")]
    public class RDIntroduction : SfRsdData
    {
        public float Duration;
        public bool Enabled;
    }

    [RsdTable(RsdTableFormat.None, 1, 65535, 999, sortingLayer = 4), MakeCategory(typeof(RDItemType), 1000)]
    public class RDItem : SfRsdData
	{
		public String Icon;
		[RsdField(RsdFieldFormat.NotNull)] public RDItemType Type;
		public int InitLevel;
		public int MaxLevel;
		public int EnchantCycle;
		public float EnchantRate;
		public RDStringCommon EnchantNotify;
		/// <summary>
		/// Start of a NextItem chain: Valid sets it to the row itself when empty, and Init copies
		/// it onward along NextItem.
		/// </summary>
		public RDItem BaseItem;
		[RsdFieldEditor(RsdEditorFormat.RefreshAll, 50)] public RDItem NextItem;
		public bool Passive;
		public bool UseOverlap;
		public bool InUseLvup;
		public float CooldownTime;
		public float Duration;
		public float AttackSpeed;
		[RsdField(RsdFieldFormat.NotNull)] public RDItemPrice PriceType;
		public int Price;
		public Flag<RDButtonStyle> Notify;
		public String UseEffect;
		public bool IsSkill;
		public bool IsStatic;
		public RDQTutorial Tutorial;
		public int LvTracking;
        public bool LvupAfterUse;
        public string productID;

        /// <summary>
        /// Passes this row's BaseItem to NextItem, so along a chain A → B → C every row shares A's
        /// BaseItem when the rows run Init in chain order. If B runs Init before A, C receives
        /// whatever B held at that moment.
        /// </summary>
        public override void Init()
		{
            base.Init();
			
            if (NextItem != null)
			{
				NextItem.BaseItem = this.BaseItem;
            }
		}
		
		/// <summary>
		/// Calls base.Valid first and stops if that returns true. Otherwise it adjusts Type and
		/// BaseItem, returns true for those two fields and returns false for any other.
		/// </summary>
		public override bool Valid(ref object value, FieldInfo f)
		{
			if (base.Valid(ref value, f))
				return true;
			
			if (f.Name == "Type")
			{
				SfRsdTable table = SfRsdTable.GetTable(this.GetType().Name);
				RDItemType type = value as RDItemType;
				
				// A Type that is missing, or whose availableTable is not the table of this row's
				// runtime type, is replaced by the RDItemType row at that table's CategoryNo.
				if (type == null || type.availableTable == null || type.availableTable.Name != table.Name)
				{
					value = SfRsdData<RDItemType>.GetAt(table.CategoryNo);
				}
				
				return true;
			}
			
			if (f.Name == "BaseItem")
			{
				// An empty BaseItem makes the row its own base, the start of a NextItem chain.
				if (value == null)
					value = this;
				
				return true;
			}
			
			
			return false;
		}
	}
	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)]	public class RDIEnvironment : RDItem
	{
		public String Model;
		[RsdField(RsdFieldFormat.NotNull)] public RDProductivityMethod Method;
		public String InitProductivity;
		public String LvupProductivity;
		public int CreatureActivityAmount;
		public bool IsEnvironment;
		public RDFurmulaConst LvupCostConst;
		
		/// <summary>
		/// The array passed to InitLvupScale, kept as given, including a trailing -1 if one is
		/// present.
		/// </summary>
		[NonSerialized] public int[] LvupScale;		
		/// <summary>
		/// One ratio per threshold in LvupScale; a trailing -1 gets no ratio.
		/// </summary>
		[NonSerialized] public float[] LvupScaleRate;
		
		/// <summary>
		/// Turns ascending level thresholds into cumulative cost ratios, with a parsed from the
		/// string LvupCostConst.a and b taken from LvupCostConst.b. Each entry is the sum of
		/// a·b^level over levels 1 up to the threshold, divided by a·b, which equals the sum of
		/// b^(level-1). Example: a 10, b 2 and scale {1, 3, -1} give length 2. Threshold 1 gives
		/// 20/20 = 1; threshold 3 adds 40 and 80 to reach 140, giving 7.
		/// </summary>
		public void InitLvupScale(int[] scale)
		{
			// A last element of -1 marks the end of the thresholds and is not given a ratio.
			int scaleLen = scale[scale.Length-1] != -1 ? scale.Length : scale.Length-1;
            LvupScaleRate = new float[scaleLen];
			LvupScale = scale;
			
			double current = MyUtils.StringToDouble(LvupCostConst.a);
			double exp = LvupCostConst.b;
			
			double cost = 0;
			int level = 0;
			
			for (int i = 0; i < LvupScaleRate.Length; i++)
			{
				// The do-while adds at least one level per entry, so a threshold that is not above
				// the previous one still advances level by one. Cost carries over between entries,
				// which makes each ratio cumulative.
				do
				{ 
					level++;
					cost += current * Math.Pow(exp, level);
				}
				while (level < scale[i]);

				LvupScaleRate[i] = (float)(cost / (current * exp));
			}
		}
	}
	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)] public class RDICreature : RDItem
	{
        public String Model;
        public RDAIFactor AI;
        public int MaxAmount;
		public float CreationBonus;
		public RDFurmulaConst CreateCostConst;
    }
	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)]	public class RDITap : RDItem
	{
		[RsdField(RsdFieldFormat.NotNull)] public RDProductivityMethod Method;
		public bool ShowProduction;
    }

    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)]	public class RDIGetVitality : RDItem
	{
		public Flag<RDProductivityMethod> Target;
		public float Rate;
    }

    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIIncVitalityProductivity : RDItem
	{
		public Flag<RDProductivityMethod> Target;
		public float Rate;
		public bool Forever;
    }
	
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIDecCooldownTime : RDItem { public float DropRate; }
	[RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDITakingPhoto : RDItem { public RDICreature Target; }
    /// <summary>
    /// Uses the same reward-group gathering and weighted draw as RDSpeechBubble, over
    /// RDRandomBoxItem rows whose Group equals RewardGroup.
    /// </summary>
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIElf : RDItem
    {
        public RDAIFactor AI;
        public int RewardGroup;

        [NonSerialized] private List<RDRandomBoxItem> rewards;
        [NonSerialized] private int totalRewardProbs;
        /// <summary>
        /// Static, so it is shared by all RDIElf rows and separate from the other classes'
        /// generators.
        /// </summary>
        [NonSerialized] private static System.Random randomBoxRandom = new System.Random();

        /// <summary>
        /// Calls RDItem.Init first, so BaseItem reaches NextItem before the rewards are rebuilt.
        /// </summary>
        public override void Init()
        {
            base.Init();

            if (rewards == null)
            {
                rewards = new List<RDRandomBoxItem>();
            }
            else
            {
                rewards.Clear();
            }

            this.totalRewardProbs = 0;

            int index = SfRsdData<RDRandomBoxItem>.GetHeadPosition();
            while (index > 0)
            {
                RDRandomBoxItem item = SfRsdData<RDRandomBoxItem>.GetNext(ref index);

                if (item.Group == this.RewardGroup)
                {
                    this.rewards.Add(item);
                    this.totalRewardProbs += item.Prob;
                }
            }

            if (totalRewardProbs == 0)
            {
                totalRewardProbs = 1;
            }
        }

        /// <summary>
        /// Same weighted pick as RDSpeechBubble.Rewards, with a new draw on each read and null when
        /// the group is empty.
        /// </summary>
        public RDRandomBoxItem Rewards
        {
            get
            {
                if (this.rewards.Count <= 0) return null;

                int value = randomBoxRandom.Next(1, this.totalRewardProbs + 1);

                int start = 0;

                for (int i = 0; ;)
                {
                    start += this.rewards[i].Prob;

                    if (value <= start)
                        return this.rewards[i];

                    if (++i >= this.rewards.Count)
                        break;
                }

                // nothing
                return this.rewards[this.rewards.Count - 1];
            }
        }
    }
    /// <summary>
    /// Repeats the reward-group gathering and weighted draw of RDIElf, with its own static
    /// generator.
    /// </summary>
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIDarkness : RDItem
    {
        [RsdField(RsdFieldFormat.None, null, null, 6)] public int[] HPDelta;
        public RDAIFactor AI;
        public int RewardGroup;

        [NonSerialized] private List<RDRandomBoxItem> rewards;
        [NonSerialized] private int totalRewardProbs;
        [NonSerialized] private static System.Random randomBoxRandom = new System.Random();

        public override void Init()
        {
            base.Init();

            if (rewards == null)
            {
                rewards = new List<RDRandomBoxItem>();
            }
            else
            {
                rewards.Clear();
            }

            this.totalRewardProbs = 0;

            int index = SfRsdData<RDRandomBoxItem>.GetHeadPosition();
            while (index > 0)
            {
                RDRandomBoxItem item = SfRsdData<RDRandomBoxItem>.GetNext(ref index);

                if (item.Group == this.RewardGroup)
                {
                    this.rewards.Add(item);
                    this.totalRewardProbs += item.Prob;
                }
            }

            if (totalRewardProbs == 0)
            {
                totalRewardProbs = 1;
            }
        }

        public RDRandomBoxItem Rewards
        {
            get
            {
                if (this.rewards.Count <= 0) return null;

                int value = randomBoxRandom.Next(1, this.totalRewardProbs + 1);

                int start = 0;

                for (int i = 0; ;)
                {
                    start += this.rewards[i].Prob;

                    if (value <= start)
                        return this.rewards[i];

                    if (++i >= this.rewards.Count)
                        break;
                }

                // nothing
                return this.rewards[this.rewards.Count - 1];
            }
        }
    }

    /// <summary>
    /// Gathers rows whose Group equals ItemGroup and otherwise matches the other reward classes,
    /// including the raise of a zero total to 1.
    /// </summary>
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIRandomBox : RDItem
    {
        public int ItemGroup;

        [NonSerialized] private List<RDRandomBoxItem> items;
        [NonSerialized] private int totalRewardProbs;
        [NonSerialized] private static System.Random randomBoxRandom = new System.Random();

        public override void Init()
        {
            base.Init();

            if (items == null)
            {
                items = new List<RDRandomBoxItem>();
            }
            else
            {
                items.Clear();
            }

            this.totalRewardProbs = 0;

            int index = SfRsdData<RDRandomBoxItem>.GetHeadPosition();
            while (index > 0)
            {
                RDRandomBoxItem item = SfRsdData<RDRandomBoxItem>.GetNext(ref index);

                if (item.Group == this.ItemGroup)
                {
                    this.items.Add(item);
                    this.totalRewardProbs += item.Prob;
                }
            }

            if (totalRewardProbs == 0)
            {
                totalRewardProbs = 1;
            }
        }

        /// <summary>
        /// Each read returns a new weighted pick from items, or null when no row matched ItemGroup.
        /// </summary>
        public RDRandomBoxItem Items
        {
            get
            {
                if (this.items.Count <= 0) return null;

                int value = randomBoxRandom.Next(1, this.totalRewardProbs + 1);

                int start = 0;

                for (int i = 0; ;)
                {
                    start += this.items[i].Prob;

                    if (value <= start)
                        return this.items[i];

                    if (++i >= this.items.Count)
                        break;
                }

                // nothing
                return this.items[this.items.Count - 1];
            }
        }
    }

    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDICheckAttendance : RDItem
    {
        [RsdField(RsdFieldFormat.Repetitable)] public List<RDItem> Reward;
    }

    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIWatchAds : RDItem { public int DayMaxCount; }
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDICoupon : RDItem { public int Value; }
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDICouponForItem : RDItem { public RDItem Item; }

    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDIEtc : RDItem
    {
    }

    [RsdTable(RsdTableFormat.None, 1, 65535, 999, sortingLayer = 2), MakeCategory(typeof(RDMapType), 100)]
    public class RDMap : SfRsdData
    {
        public String Resource;
        [RsdField(RsdFieldFormat.NotNull)] public RDMapType Type;
		
		/// <summary>
		/// Same Type correction as RDItem.Valid, using RDMapType rows at the table's CategoryNo.
		/// </summary>
		public override bool Valid(ref object value, FieldInfo f)
		{
			if (base.Valid(ref value, f))
				return true;
			
			if (f.Name == "Type")
			{
				SfRsdTable table = SfRsdTable.GetTable(this.GetType().Name);
				RDMapType type = value as RDMapType;
				
				if (type == null || type.availableTable == null || type.availableTable.Name != table.Name)
				{
					value = SfRsdData<RDMapType>.GetAt(table.CategoryNo);
				}
				
				return true;
			}
			
			return false;
		}
    }
	
	
	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999, sortingLayer = 6), MakeCategory(typeof(RDMissionType), 100)]
	public class RDMission : SfRsdData
	{
		[RsdField(RsdFieldFormat.NotNull)] public RDMissionType Type;
		
		/// <summary>
		/// Same Type correction as RDItem.Valid, using RDMissionType rows; every RDM subclass below
		/// inherits it.
		/// </summary>
		public override bool Valid(ref object value, FieldInfo f)
		{
			if (base.Valid(ref value, f))
				return true;
			
			if (f.Name == "Type")
			{
				SfRsdTable table = SfRsdTable.GetTable(this.GetType().Name);
				RDMissionType type = value as RDMissionType;
				
				if (type == null || type.availableTable == null || type.availableTable.Name != table.Name)
				{
					value = SfRsdData<RDMissionType>.GetAt(table.CategoryNo);
				}
				
				return true;
			}
			
			return false;
		}
    }

    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)] public class RDMLvup : RDMission
	{
        public RDItem Target;
        public int Count;
    }

    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)] public class RDMUseItem : RDMission
	{
        public RDItem Target;
        public int Count;
    }

    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)] public class RDMUseSkill : RDMission { public int Count; }

    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)] public class RDMMaxVitality : RDMission { public String Value; }

    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999)] public class RDMGetCreature : RDMission
	{
		public RDICreature Target;
		public int Count;
    }
	
    [RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999)] public class RDMEtc : RDMission
    {
        public int Count;
    }

    /// <summary>
    /// Derives from RDItem, so its Init and its Type and BaseItem corrections apply to quests as
    /// well.
    /// </summary>
    [RsdTable(RsdTableFormat.None, 1, 65535, 999, sortingLayer = 6), RsdTableEditor(RsdEditorFormat.None, "SfRsdData")]
	public class RDQuest : RDItem
	{
		[RsdField(RsdFieldFormat.NotNull)] public RDMission Mission;
        public RDItem Reward;
    }
	
    [RsdTable(RsdTableFormat.None, 1, 65535, 999)]
	public class RDQTutorialDesign : RDGameDesign {}
	
    [RsdTable(RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdTableEditor(RsdEditorFormat.None, "RDQTutorialDesign")]
	public class RDQTutorialElement : SfRsdData
	{
		[RsdField(RsdFieldFormat.NotNull)] public RDTutorialAction Action;
		public String Param;
    }
}
