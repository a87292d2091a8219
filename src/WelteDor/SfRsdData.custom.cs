/*
 * Value types used as fields of table rows. RDString expands "#(code)" references into the text of
 * rows of table T, RDAddress wraps an IP address, and RDItemOption finds an option by its
 * parameter index.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
namespace WelteDor
{
	[CPlusIgnore]
	public struct RDString<T> where T : SfRsdData
	{
		[NonSerialized]
		public string value;

		public RDString(string value)
		{
			this.value = value;
		}

		public static string Parser(string value)
		{
			bool hasHash = false;
			int length = value.Length;
			for (int i = 0; i < length; i++)
			{
				char c = value[i];
				if (c == '#')
				{
					hasHash = true;
					break;
				}
			}
			// Strings without any '#' are returned as they are.
			if (!hasHash)
			{
				return value;
			}
			StringBuilder stringBuilder = new StringBuilder();
			for (int j = 0; j < length; j++)
			{
				char c = value[j];
				if (c == '#')
				{
					int open = j + 1;
					// "##" writes a single literal '#'.
					if (open < length && value[open] == '#')
					{
						stringBuilder.Append(c);
						j = open;
					}
					else
					{
						// Any characters between '#' and '(' are skipped and never written out.
						while (open < length && value[open] != '(')
						{
							open++;
						}
						int close = open + 1;
						while (close < length && value[close] != ')')
						{
							close++;
						}
						bool resolved = false;
						if (close < length)
						{
							int nCode;
							if (int.TryParse(value.Substring(open + 1, close - open - 1), out nCode))
							{
								// For example, "HP #(12)" becomes "HP Health" when row 12's text
								// is "Health".
								SfRsdData row = SfRsdData<T>.GetAt(nCode);
								if (row != null)
								{
									stringBuilder.Append(row.ToString());
									resolved = true;
								}
							}
						}
						if (!resolved)
						{
							// An unresolved reference is copied as it stands up to the ')' or the
							// end of the string, so "#(x)" and "#(12" come out unchanged.
							stringBuilder.Append(value.Substring(j, Math.Min(close, length - 1) - j + 1));
						}
						// The loop's increment then steps past the ')'.
						j = close;
					}
				}
				else
				{
					stringBuilder.Append(c);
				}
			}
			return stringBuilder.ToString();
		}

		public static explicit operator string(RDString<T> value)
		{
			return RDString<T>.Parser(value.value);
		}

		public override string ToString()
		{
			return this.value;
		}
	}
	[CPlusIgnore]
	public struct RDAddress
	{
		[CPlusIgnore]
		private IPAddress address;

		public RDAddress(string address)
		{
			if (string.IsNullOrEmpty(address))
			{
				// A null or empty address means loopback. An unparsable address leaves the field
				// null, so ToString returns an empty string.
				address = "127.0.0.1";
			}
			IPAddress.TryParse(address, out this.address);
		}

		public override string ToString()
		{
			if (this.address != null)
			{
				return this.address.ToString();
			}
			return string.Empty;
		}
	}
	public struct RDItemOption
	{
		[RsdField(RsdFieldFormat.NotNull, null, null, 0)]
		public RDItemParameter parameter;

		public string value;

		[CPlus("static RDItemOption* GetAt(SFCINTEGER nAttr, RSARRAY<RDItemOption>* pOptions);", CPlusFormat.All)]
		public static RDItemOption GetAt(int parameter, List<RDItemOption> options)
		{
			// With no match, List.Find returns a default RDItemOption whose parameter is null.
			return options.Find((RDItemOption t) => t.parameter.Index == parameter);
		}
	}
}
