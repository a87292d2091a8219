/*
 * Base record for data-table rows. Each row has an Index, a name and a desc. A name or desc of the
 * form '#' followed by digits is looked up in the shared StringTable and shown as that row's text.
 * Valid is a per-field hook that takes a field and its raw value by ref, may rewrite the value,
 * and returns whether the field is accepted. SfEnumData fills an empty name from its Enum string.
 * SfRsdData<T> gives typed static access to the table held in _RsdTable, which must be assigned
 * before use.
 */
using System;
using System.Collections;

namespace WelteDor
{
	[CPlusIgnore]
	[RsdTable(RsdTableFormat.Server | RsdTableFormat.Client, 1, 65535)]
	[RsdDefault(typeof(RsdData))]
	public class SfRsdData
	{
		public static void LoadBeginning()
		{
		}

		public static void LoadEnding()
		{
		}

		public virtual bool Valid(ref object value, System.Reflection.FieldInfo f)
		{
			if (f.Name == "name")
			{
				// 如果有name列，就会把name赋值给Name变量
				return true;
			}

			return false;
		}

		public virtual void Init()
		{
		}

		public string Name
		{
			get
			{
				if (!string.IsNullOrEmpty(name))
				{
					// "#12" shows StringTable.GetAt("12") as text. "#", "#a1", a failed lookup or
					// a null StringTable all return the raw string.
					if ((StringTable != null) && (name.Length != 1) && (name[0] == '#'))
					{
						for (int i = 1; i < name.Length; ++i)
						{
							if (!char.IsDigit(name, i))
							{
								return name;
							}
						}
						
						SfRsdData Data = StringTable.GetAt(name.Substring(1));
						if (Data != null)
						{
							// 需要重载ToString方便显示
							return Data.ToString();
						}
					}
				}

				return name;
			}
		}

		public string Desc
		{
			get
			{
				if (!string.IsNullOrEmpty(desc))
				{
					// Same '#'-digits rule as Name.
					if ((StringTable != null) && (desc.Length != 1) && (desc[0] == '#'))
					{
						for (int i = 1; i < desc.Length; ++i)
						{
							if (!char.IsDigit(desc, i))
							{
								return desc;
							}
						}
						
						SfRsdData Data = StringTable.GetAt(desc.Substring(1));
						if (Data != null)
						{
							// 需要重载ToString方便显示
							return Data.ToString();
						}
					}
				}

				return desc;
			}
		}

		public object DeepCopy()
		{
			// MemberwiseClone makes a shallow copy, so reference fields such as Tag are shared
			// with the original.
			return this.MemberwiseClone();
		}

		/// <summary>
		/// An empty name falls back to '#' plus the index, e.g. Index 5 gives "#5".
		/// </summary>
		public override string ToString()
		{
			if (!string.IsNullOrEmpty(name))
			{
				return Name;
			}

			return '#' + Index.ToString();
		}

		public object Tag
		{
			get;
			set;
		}

		[CPlusIgnore]
		public static SfRsdTable StringTable = null;

		[RsdField(RsdFieldFormat.Identify)]
		[RsdFieldEditor(RsdEditorFormat.Center | RsdEditorFormat.NotEdit, 50)]
		public UInt16 Index = 0;

		// 把这两个变量作为基础的公用信息显示出来，或对其编辑
		[RsdField(RsdFieldFormat.Unique, name = "Name", scope = "32")]
		[RsdFieldEditor(RsdEditorFormat.Left, 70)]
		public string name = string.Empty;
		[RsdField(RsdFieldFormat.None, name = "Desc")]
		[RsdFieldEditor(RsdEditorFormat.Left, 100)]
		public string desc = string.Empty;
	}
	
	[CPlusIgnore]
	[RsdTableAttribute(RsdTableFormat.System, 1, 65535, sortingLayer = 9999)]
	[RsdTableEditor(RsdEditorFormat.None, "", null)]
	public class SfEnumData : SfRsdData
	{
		public override bool Valid(ref object value, System.Reflection.FieldInfo f)
		{
			// The base accepts any name as it is, so an empty name is seen to here first.
			if (f.Name != "name" && base.Valid(ref value, f))
			{
				return true;
			}
			else if (f.Name == "name")
			{
				// An empty name is the enum member's ("ButtonStyle.Use" gives "Use"), as on a
				// default row.
				if (string.IsNullOrEmpty(value as string) && this.Enum != null)
				{
					value = this.Enum.Substring(this.Enum.IndexOf('.') + 1);
				}
				return true;
			}
			else if (f.Name == "Enum")
			{
				// A non-empty Enum already set on the object replaces the incoming value.
				if (!string.IsNullOrEmpty(this.Enum))
				{
					value = this.Enum;
				}
				return true;
			}
			
			// Fields other than name and Enum are rejected.
			return false;
		}

		[System.NonSerialized]
		[CPlusIgnore]
		[RsdFieldEditor(RsdEditorFormat.NotEdit, 50)]
		public string Enum;
	}

	/// <summary>
	/// Every method goes through _RsdTable. The 'as' casts yield null for a row that is not a T.
	/// </summary>
	public static class SfRsdData<T> where T : SfRsdData
	{
		public static T Allocator()
		{
			// T needs a public parameterless constructor.
			return Activator.CreateInstance(typeof(T)) as T;
		}

		// 和Mfc的CMap::Iterator一样
		public static IEnumerator GetEnumerator()
		{
			return _RsdTable.GetEnumerator();
		}

		// 获得游戏表
		public static SfRsdTable GetTable()
		{
			return _RsdTable;
		}

		// 和Mfc的CMap::CPair一样
		// 获得起始位置
		public static int GetHeadPosition()
		{
			return _RsdTable.GetHeadPosition();
		}

		// 获得指定位置的数据
		public static T GetNext(ref int pos)
		{
			// pos is passed by ref so the table can move it along. Iteration starts from
			// GetHeadPosition.
			return _RsdTable.GetNext(ref pos) as T;
		}

		public static T GetAt(int nIndex)
		{
			return _RsdTable.GetAt(nIndex) as T;
		}

		public static T GetAt(string name)
		{
			return _RsdTable.GetAt(name) as T;
		}

		public static int GetCount()
		{
			return _RsdTable.GetCount();
		}

		public static SfRsdTable _RsdTable = null;
	}
}
