using System;
using System.Globalization;

/// <summary>
/// Text of the game's big numbers (vitality, money): up to two decimals and a unit, K, M, B, T,
/// then aa, ab, ... az, ba, ... for each further power of 1000 (1234567 is "1.23M").
/// StringToDouble reads that text back, so a shown amount can be parsed again.
/// </summary>
public static class MyUtils
{
	static readonly string[] Units = { "", "K", "M", "B", "T" };

	static string Unit(int n)
	{
		if (n < Units.Length)
			return Units[n];
		n -= Units.Length;
		return new string(new char[] { (char)('a' + n / 26), (char)('a' + n % 26) });
	}

	public static string DoubleToString(double value)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
			return "0";

		double v = Math.Abs(value);
		int unit = 0;
		while (v >= 1000.0 && unit < Units.Length + 26 * 26 - 1)
		{
			v /= 1000.0;
			unit++;
		}
		// Cut, not rounded, so the text never shows more than there is.
		v = Math.Floor(Math.Round(v * 100.0, 6)) / 100.0;
		return (value < 0 ? "-" : "") + v.ToString("0.##", CultureInfo.InvariantCulture) + Unit(unit);
	}

	public static string IntToString(int value)
	{
		return DoubleToString(value);
	}

	/// <summary>
	/// Reads "1.5", "1.23M", "4.5ab" or "1e20"; empty or unreadable text gives 0.
	/// </summary>
	public static double StringToDouble(string text)
	{
		if (string.IsNullOrEmpty(text))
			return 0;

		text = text.Trim().Replace(",", "");
		int end = text.Length;
		while (end > 0 && char.IsLetter(text[end - 1]))
			end--;
		string unit = text.Substring(end);

		double value;
		if (!double.TryParse(text.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return 0;

		int n = Array.IndexOf(Units, unit.ToUpperInvariant());
		if (n < 0 && unit.Length == 2 && unit[0] >= 'a' && unit[0] <= 'z' && unit[1] >= 'a' && unit[1] <= 'z')
			n = Units.Length + (unit[0] - 'a') * 26 + (unit[1] - 'a');
		if (n < 0)
			return 0;

		return value * Math.Pow(1000.0, n);
	}
}
