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

		/// <summary>
		/// "##" gives a literal '#'. "#name(n)" becomes row n of T as text, and the text between
		/// '#' and '(' is dropped. "Hit #U(3)!" gives "Hit " + row 3 + "!".
		/// </summary>
		public static string Parser(string value)
		{
			bool flag = false;
			int length = value.Length;
			for (int i = 0; i < length; i++)
			{
				char c = value[i];
				if (c == '#')
				{
					flag = true;
					break;
				}
			}
			// With no '#', the input is returned as is and no builder is allocated.
			if (!flag)
			{
				return value;
			}
			StringBuilder stringBuilder = new StringBuilder();
			for (int j = 0; j < length; j++)
			{
				char c2 = value[j];
				if (c2 == '#')
				{
					int num = j + 1;
					if (num < length && value[num] == '#')
					{
						stringBuilder.Append(c2);
						j = num;
					}
					else
					{
						while (num < length && value[num] != '(')
						{
							num++;
						}
						int num2 = num + 1;
						while (num2 < length && value[num2] != ')')
						{
							num2++;
						}
						bool flag2 = false;
						if (num2 < length)
						{
							int nCode;
							if (int.TryParse(value.Substring(num + 1, num2 - num - 1), out nCode))
							{
								SfRsdData sfRsdData = (SfRsdData)SfRsdData<T>.GetAt(nCode);
								if (sfRsdData != null)
								{
									stringBuilder.Append(sfRsdData.ToString());
									flag2 = true;
								}
							}
						}
						if (!flag2)
						{
							// An unresolved reference is copied verbatim through its ')' or to the
							// end of the string.
							stringBuilder.Append(value.Substring(j, Math.Min(num2, length - 1) - j + 1));
						}
						j = num2;
					}
				}
				else
				{
					stringBuilder.Append(c2);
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

		/// <summary>
		/// An empty address becomes loopback. Unparsable text leaves address null, so ToString
		/// returns empty.
		/// </summary>
		public RDAddress(string address)
		{
			if (string.IsNullOrEmpty(address))
			{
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
			return options.Find((RDItemOption t) => t.parameter.Index == parameter);
		}
	}
}
