/*
 * Parses a string into the enum type T, optionally ignoring case.
 */
using System;

public static class ParseHelper
{
	public static T EnumParse<T>(string value, bool ignoreCase)
	{
		return (T)Enum.Parse(typeof(T), value, ignoreCase);
	}
}
