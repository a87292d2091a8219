/*
 * Declares enum-backed lookup tables as SfEnumData subclasses, each tied through RsdDefault to an
 * enum type. Several Valid overrides fill an empty Script or Code from the row's Enum text or from
 * the enum's field names, while RDTraceCode forces its name to match its Enum; each calls
 * base.Valid, and RDTraceCode does so after its own change. Static GetAt helpers return rows by
 * index or by enum value, and RDLanguageCode.GetCode maps a code string to a language by walking
 * the table.
 */
using System;
using System.Reflection;
using StringKey = System.String;

namespace WelteDor
{
    [RsdTable(RsdTableFormat.System|RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(ItemParameter))]
	public class RDItemParameter : SfEnumData{}

    [RsdTable(RsdTableFormat.System, 1, 65535, 999), RsdDefault(typeof(ItemGrade))]
	public class RDItemGrade : SfEnumData{}

    [RsdTable(RsdTableFormat.Inactivate, 1, 65535, 999), RsdDefault(typeof(ItemLimited))]
    public class RDItemLimited : SfEnumData { }

    [RsdTable(RsdTableFormat.System, 1, 65535, 999), RsdDefault(typeof(ItemPrice))]
	public class RDItemPrice : SfEnumData{}

    [RsdTable(RsdTableFormat.System, 1, 65535, 999), RsdDefault(typeof(ItemExpiration))]
	public class RDItemExpiration : SfEnumData{}

    [RsdTable(RsdTableFormat.System, 1, 65535, 999), RsdDefault(typeof(ItemSupply))]
    public class RDItemSupplyOption : SfEnumData { }

    [RsdTable(RsdTableFormat.System, 1, 65535, 999), RsdDefault(typeof(ProductivityMethod))]
    public class RDProductivityMethod : SfEnumData { }

    [RsdTable(RsdTableFormat.System|RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(TutorialAction))]
	public class RDTutorialAction : SfEnumData
	{
		public String Script;
		
		/// <summary>
		/// An empty Script becomes "Tu" plus the Enum text after its first '.', so an Enum of "A.B"
		/// yields "TuB". With no '.', IndexOf gives -1 and the whole Enum text follows the prefix.
		/// </summary>
		public override bool Valid(ref object value, FieldInfo f)
		{
			if (base.Valid(ref value, f))
				return true;
			
			if (f.Name == "Script")
			{
				if (String.IsNullOrEmpty(value as string) && this.Enum != null)
				{
					value = "Tu" + this.Enum.Substring(this.Enum.IndexOf('.') + 1);
				}
				
				return true;
			}
			
			return false;
		}
    }

    [RsdTable(RsdTableFormat.System|RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(ButtonStyle))]
	public class RDButtonStyle : SfEnumData
	{
		public String Script;

		public static RDButtonStyle GetAt(int index)
		{
			return SfRsdData<RDButtonStyle>.GetAt(index);
		}
		
		/// <summary>
		/// Same defaulting as RDTutorialAction.Valid, with the prefix "Btn".
		/// </summary>
		public override bool Valid(ref object value, FieldInfo f)
		{
			if (base.Valid(ref value, f))
				return true;
			
			if (f.Name == "Script")
			{
				if (String.IsNullOrEmpty(value as string) && this.Enum != null)
				{
					value = "Btn" + this.Enum.Substring(this.Enum.IndexOf('.') + 1);
				}
				
				return true;
			}
			
			return false;
		}
    }

    [RsdTable(RsdTableFormat.System, 1, 65535, 999), RsdDefault(typeof(SeverityType))]
    public class RDMessageSeverity : SfEnumData { }

    [RsdTable(RsdTableFormat.System|RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(MsgPopupStyle))]
	public class RDMsgPopupStyle : SfEnumData
	{
        public String Script;

        public static RDMsgPopupStyle GetAt(int index)
        {
            return SfRsdData<RDMsgPopupStyle>.GetAt(index);
        }

        /// <summary>
        /// Casts the enum to its int value and looks up the row at that index, so it finds the
        /// right row only when row indices match the enum values.
        /// </summary>
        public static RDMsgPopupStyle GetAt(MsgPopupStyle style)
        {
            return GetAt((int)style);
        }

        /// <summary>
        /// Same defaulting as RDTutorialAction.Valid, with the prefix "Mp".
        /// </summary>
        public override bool Valid(ref object value, FieldInfo f)
        {
            if (base.Valid(ref value, f))
                return true;

            if (f.Name == "Script")
            {
                if (String.IsNullOrEmpty(value as string) && this.Enum != null)
                {
                    value = "Mp" + this.Enum.Substring(this.Enum.IndexOf('.') + 1);
                }

                return true;
            }

            return false;
        }
    }
	
    [RsdTable(RsdTableFormat.System, 0, 65535, 999), RsdDefault(typeof(MsgPopupButtons))]
	public class RDMsgPopupButtons : SfEnumData
	{
		public static RDMsgPopupButtons GetAt(int index)
		{
			return SfRsdData<RDMsgPopupButtons>.GetAt(index);
		}

		public static RDMsgPopupButtons GetAt(MsgPopupButtons buttons)
		{
			return GetAt((int)buttons);
		}
	}

	[RsdTable(RsdTableFormat.None, 1, 65535, 999, minIndex = 1001), RsdDefault(typeof(TraceCode))]
	public class RDTraceCode : SfEnumData
	{
		public String strFormat;

        /// <summary>
        /// Runs its correction before base.Valid, so base checks the corrected value. A non-empty
        /// name that differs from the Enum text after its first '.' is replaced by that text, while
        /// an empty name is left as it is.
        /// </summary>
        public override bool Valid(ref object value, FieldInfo f)
		{
			if (f.Name == "name" && !String.IsNullOrEmpty(value as string))
			{
				String ename = this.Enum.Substring(this.Enum.IndexOf('.') + 1);
				if (String.Compare(value as string, ename) != 0)
				{
					value = ename;
				}
			}
			
			if (base.Valid(ref value, f))
				return true;

			return false;
		}
		
		void CPlus() {}
	}

    [RsdTable(RsdTableFormat.System | RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535, 999, minIndex = 0)]
    [RsdDefault(typeof(LanguageCode))]
    public class RDLanguageCode : SfEnumData
	{
		public String Code;
		public RDFont Font;
		public String UI;
		public String IntroScreen;

		public static RDLanguageCode GetAt(int index)
		{
			return SfRsdData<RDLanguageCode>.GetAt(index);
		}

		/// <summary>
		/// Start a walk with GetHeadPosition and call GetNext until the position is no longer
		/// positive, as GetCode does.
		/// </summary>
		public static int GetHeadPosition()
		{
			return SfRsdData<RDLanguageCode>.GetHeadPosition();
		}

		public static RDLanguageCode GetNext(ref int pos)
		{
			return SfRsdData<RDLanguageCode>.GetNext(ref pos);
		}
		
		
		/// <summary>
		/// Each row's Code may hold several codes separated by ';'. The first row with an exact,
		/// case-sensitive match is returned, or null if none matches; for example, Code "ab;cd"
		/// matches "cd" but not "CD".
		/// </summary>
		public static RDLanguageCode GetCode(String code)
		{
			int index = SfRsdData<RDLanguageCode>.GetHeadPosition();
			while (index > 0)
			{
				RDLanguageCode language = SfRsdData<RDLanguageCode>.GetNext(ref index);
				String[]	codes = language.Code.Split(new char[] { ';'});
				
				for (int i = 0; i < codes.Length; i++)
				{
					if (String.Compare(codes[i], code) == 0)
						return language;
				}
			}

			return null;
		}
		
		public override bool Valid(ref object value, FieldInfo f)
		{
			if (base.Valid(ref value, f))
				return true;
			
			if (f.Name == "Code")
			{
				if (String.IsNullOrEmpty(value as string))
				{
					// An empty Code takes the name of the public field of LanguageCode at Index +
					// 1, with '_' turned into '-', so "ab_CD" becomes "ab-CD". The +1 skips one
					// leading field returned by GetFields.
					value = typeof(LanguageCode).GetFields()[this.Index + 1].Name.Replace('_', '-');
				}
				
				return true;
			}
			
			return false;
		}
    }

    [RsdTable(RsdTableFormat.System|RsdTableFormat.Server|RsdTableFormat.Client, 1, 65535, 999), RsdDefault(typeof(Def))]
    public class RDDef : SfEnumData { }
}
