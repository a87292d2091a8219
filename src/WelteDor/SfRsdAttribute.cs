/*
 * Declares marker and metadata attributes that describe data tables and their fields, such as
 * index ranges, field formats, names, array sizes and column widths for an editor. Each attribute
 * only stores its constructor arguments in public fields, read back through reflection. The ones
 * that carry a format offer HasFormat to test its flag bits.
 */
using System;

namespace WelteDor
{
	[AttributeUsage(AttributeTargets.All)]
	public class CPlusIgnoreAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All)]
	public class CPlusAttribute : Attribute
	{
		public CPlusAttribute()
		{
		}

		public CPlusAttribute(string context, CPlusFormat format = CPlusFormat.All)
		{
			Format = format;
			// context must be non-null, since it is trimmed here.
			Context = context.Trim();
		}

		public CPlusFormat Format;
		public string Context;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RsdTableAttribute : Attribute
	{
		/// <summary>
		/// Defaults give an index range of 1 to 65535 and sorting layer 999.
		/// </summary>
		public RsdTableAttribute(RsdTableFormat format, int minIndex = 1, int maxIndex = 65535, int sortingLayer = 999)
		{
			this.format = format;
			this.minIndex = minIndex;
			this.maxIndex = maxIndex;
			this.sortingLayer = sortingLayer;
		}

		/// <summary>
		/// True only when every bit of flag is set. Server|Client has Server but not Server|System,
		/// and a zero flag is always true.
		/// </summary>
		public bool HasFormat(RsdTableFormat flag)
		{
			return (format & flag) == flag;
		}

		public RsdTableFormat format;
		public int minIndex;
		public int maxIndex;
		public int sortingLayer;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RsdDefaultAttribute : Attribute
	{
		public RsdDefaultAttribute(Type type)
		{
			this.type = type;
		}

		public Type type;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class MakeCategoryAttribute : Attribute
	{
		public MakeCategoryAttribute(Type type, int blockSize)
		{
			this.type = type;
			this.blockSize = blockSize;
		}

		public Type type;
		public int blockSize;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RsdFieldAttribute : Attribute
	{
		/// <summary>
		/// name and scope default to null and arraySize to 0.
		/// </summary>
		public RsdFieldAttribute(RsdFieldFormat format, string name = null, string scope = null, int arraySize = 0)
		{
			this.format = format;
			this.name = name;
			this.scope = scope;
			this.arraySize = arraySize;
		}

		public bool HasFormat(RsdFieldFormat flag)
		{
			return (format & flag) == flag;
		}

		public RsdFieldFormat format;
		public string name;
		public string scope;
		public int arraySize;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RsdTableEditorAttribute : Attribute
	{
		public RsdTableEditorAttribute(RsdEditorFormat format = RsdEditorFormat.None, string parent = null, string prev = null)
		{
			this.format = format;
			this.parent = parent;
			this.prev = prev;
		}

		public bool HasFormat(RsdEditorFormat flag)
		{
			return (format & flag) == flag;
		}

		public RsdEditorFormat format;
		public string parent;
		public string prev;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RsdFieldEditorAttribute : Attribute
	{
		/// <summary>
		/// Column width defaults to 50.
		/// </summary>
		public RsdFieldEditorAttribute(RsdEditorFormat format = RsdEditorFormat.None, int width = 50)
		{
			this.format = format;
			this.width = width;
		}

		public bool HasFormat(RsdEditorFormat flag)
		{
			return (format & flag) == flag;
		}

		public RsdEditorFormat format;
		public int width;
	}
}
