using System;

namespace WelteDor
{
	/// <summary>
	/// A field that could not be set while loading (for example a reference to a row of a table not
	/// loaded yet), kept with its text to be set again after all tables are loaded.
	/// </summary>
	public class RsdFieldData
	{
		SfRsdData    data;
		RsdFieldInfo field;
		string       value;
		string       tableName;

		public RsdFieldData(SfRsdData data, RsdFieldInfo field, string value, string tableName)
		{
			this.data      = data;
			this.field     = field;
			this.value     = value;
			this.tableName = tableName;
		}

		/// <summary>
		/// Sets the field again; on success Init runs again (RDItem.Init hands BaseItem down a
		/// NextItem chain), on failure the field stays unset and a warning is written.
		/// </summary>
		public bool Retry()
		{
			if (field.SetValue(data, value, RsdConvertFormat.None))
			{
				data.Init();
				return true;
			}

			Console.Write("WARNING: '{0}({1})' field \"{2}\" could not be set from \"{3}\"\n", tableName, data.Index, field.DisplayName, value);
			return false;
		}
	}
}
