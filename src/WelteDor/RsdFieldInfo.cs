using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SimpleJSON;

namespace WelteDor
{
	/// <summary>
	/// One column of a table: a public instance field of the row class, named by its RsdField name
	/// or else the field name. Converts a cell (JSON node or text) to the field's type.
	/// </summary>
	public class RsdFieldInfo
	{
		public FieldInfo         Field;
		public RsdFieldAttribute Attribute;
		public string            Name;
		public string            Memo { get; set; }
		public string            DisplayName { get { return Name; } }

		/// <summary>
		/// Fields of the row class, base class first, so Index comes first. NonSerialized fields are
		/// left out unless includeNonSerialized. arrayExtend (one column per array element, for
		/// spreadsheets) has no loader here; arrays are one cell.
		/// </summary>
		public static RsdFieldInfo[] GetFields(Type type, bool includeNonSerialized, bool arrayExtend)
		{
			List<RsdFieldInfo> list = new List<RsdFieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				var fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.Where(f => includeNonSerialized || !f.IsNotSerialized)
					.OrderBy(f => f.MetadataToken)
					.Select(f => new RsdFieldInfo(f));
				list.InsertRange(0, fields);
			}
			return list.ToArray();
		}

		RsdFieldInfo(FieldInfo field)
		{
			Field     = field;
			Attribute = field.GetCustomAttribute<RsdFieldAttribute>(false);
			Name      = (Attribute != null && !string.IsNullOrEmpty(Attribute.name)) ? Attribute.name : field.Name;
		}

		/// <summary>
		/// Text cell; text starting with '[' or '{' is JSON (an array, list or struct cell kept for a
		/// retry).
		/// </summary>
		public bool SetValue(SfRsdData data, string value, RsdConvertFormat format)
		{
			JSONNode node = null;
			string text = (value ?? string.Empty).Trim();
			if (Field.FieldType != typeof(string) && (text.StartsWith("[") || text.StartsWith("{")))
			{
				try { node = JSON.Parse(text); } catch (Exception) { }
			}
			return SetValue(data, node ?? new JSONData(value ?? string.Empty), format);
		}

		/// <summary>
		/// Returns false when the value cannot be set now: a reference to a row not found (yet), a
		/// bad number, or an empty NotNull field. The field then keeps what it had.
		/// </summary>
		public bool SetValue(SfRsdData data, JSONNode node, RsdConvertFormat format)
		{
			object value;
			if (!Convert(node, Field.FieldType, Attribute, out value))
				return false;

			bool handled = data.Valid(ref value, Field);
			if (!handled && value == null && Attribute != null && Attribute.HasFormat(RsdFieldFormat.NotNull))
				return false;

			Field.SetValue(data, value);
			return true;
		}

		public JSONNode ToJson(SfRsdData data, RsdConvertFormat format)
		{
			return ToJson(Field.GetValue(data), Field.FieldType);
		}

		//-----------------------------------------------------
		static bool Convert(JSONNode node, Type type, RsdFieldAttribute attribute, out object value)
		{
			value = null;
			bool   isText = !(node is JSONClass) && !(node is JSONArray);
			string text   = isText ? node.Value : string.Empty;

			if (type == typeof(string))
			{
				// An empty cell is "", never null; an object or array cell keeps its JSON text.
				value = isText ? text : node.ToString();
				return true;
			}
			if (typeof(SfRsdData).IsAssignableFrom(type))
			{
				if (text.Length == 0)
					return true;
				SfRsdTable table = SfRsdTable.GetTable(type.Name);
				SfRsdData  row   = (table != null) ? table.GetAt(text) : null;
				value = type.IsInstanceOfType(row) ? row : null;
				return value != null;
			}
			if (type == typeof(SfRsdTable))
			{
				if (text.Length == 0)
					return true;
				value = SfRsdTable.GetTable(text);
				return value != null;
			}
			if (type.IsArray || (type.IsGenericType && !type.IsValueType))
			{
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<object> items = new List<object>();
				foreach (JSONNode n in Elements(node))
				{
					object item;
					if (!Convert(n, elementType, null, out item))
						return false;
					items.Add(item);
				}
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(elementType, items.Count);
					for (int i = 0; i < items.Count; i++)
						array.SetValue(items[i], i);
					value = array;
				}
				else if (type.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList list = Activator.CreateInstance(type) as IList;
					bool repeat = attribute != null && attribute.HasFormat(RsdFieldFormat.Repetitable);
					foreach (object item in items)
						if (repeat || !list.Contains(item))
							list.Add(item);
					value = list;
				}
				else
				{
					// Flag<T>: the set of the rows' indexes.
					object flag = Activator.CreateInstance(type);
					List<int> indexes = type.GetField("indexes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flag) as List<int>;
					foreach (SfRsdData item in items)
						if (!indexes.Contains(item.Index))
							indexes.Add(item.Index);
					value = flag;
				}
				return true;
			}
			if (type.IsEnum)
			{
				if (text.Length == 0) { value = Activator.CreateInstance(type); return true; }
				try { value = Enum.Parse(type, text, true); return true; } catch (Exception) { return false; }
			}
			if (type.IsPrimitive)
			{
				if (text.Length == 0) { value = Activator.CreateInstance(type); return true; }
				if (type == typeof(bool) && (text == "0" || text == "1")) { value = text == "1"; return true; }
				try { value = System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture); return true; }
				catch (Exception) { return false; }
			}
			if (type.IsValueType)
			{
				// RDAddress, RDString<T>: made from the text.
				if (type.GetConstructor(new Type[] { typeof(string) }) != null)
				{
					value = Activator.CreateInstance(type, text);
					return true;
				}
				// Other structs: an object keyed by member name, or an array in member order.
				object st = Activator.CreateInstance(type);
				FieldInfo[] members = StructFields(type);
				for (int i = 0; i < members.Length; i++)
				{
					JSONNode n = (node is JSONClass) ? node[members[i].Name] : node[i];
					object member;
					if (!Convert(n, members[i].FieldType, null, out member))
						return false;
					members[i].SetValue(st, member);
				}
				value = st;
				return true;
			}
			return false;
		}

		// An array cell, or ';'-separated text ("" gives none).
		static IEnumerable<JSONNode> Elements(JSONNode node)
		{
			if (node is JSONArray)
			{
				for (int i = 0; i < node.Count; i++)
					yield return node[i];
			}
			else if (!(node is JSONClass) && node.Value.Length > 0)
			{
				foreach (string s in node.Value.Split(';'))
					yield return new JSONData(s.Trim());
			}
		}

		static FieldInfo[] StructFields(Type type)
		{
			return type.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken).ToArray();
		}

		//-----------------------------------------------------
		// Numbers and bools bare, strings quoted, rows as "#Index", tables by name, arrays, lists
		// and Flag as arrays, structs as objects.
		static JSONNode ToJson(object value, Type type)
		{
			if (value == null)
			{
				if (type.IsArray || (type.IsGenericType && !type.IsValueType))
					return new JSONArray();
				return new JSONData(string.Empty);
			}
			if (value is string)            return new JSONData((string)value);
			if (value is bool)              return new JSONData((bool)value);
			if (value is float)             return new JSONData((float)value);
			if (value is double)            return new JSONData((double)value);
			if (value is SfRsdData)         return new JSONData("#" + ((SfRsdData)value).Index);
			if (value is SfRsdTable)        return new JSONData(((SfRsdTable)value).Name);
			if (type.IsEnum)                return new JSONData(value.ToString());
			if (type.IsPrimitive)           return new JSONData(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (value is IEnumerable || (type.IsGenericType && !type.IsValueType))
			{
				JSONArray array = new JSONArray();
				IEnumerable items = (value as IEnumerable) ?? (type.GetField("indexes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(value) as List<int>).Select(i => "#" + i);
				foreach (object item in items)
					array.Add(ToJson(item, item != null ? item.GetType() : typeof(string)));
				return array;
			}
			if (type.GetConstructor(new Type[] { typeof(string) }) != null)
				return new JSONData(value.ToString());

			JSONClass obj = new JSONClass();
			foreach (FieldInfo f in StructFields(type))
				obj.Add(f.Name, ToJson(f.GetValue(value), f.FieldType));
			return obj;
		}
	}
}
