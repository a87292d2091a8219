using System.Collections.Generic;

namespace WelteDor
{
	/// <summary>
	/// A set of rows of table T, kept by row Index. Read from a list of references.
	/// </summary>
	public class Flag<T> where T : SfRsdData
	{
		internal List<int> indexes = new List<int>();

		public bool Has(int index)
		{
			return indexes.Contains(index);
		}
	}
}
