/*
 * Converts wildcard patterns to regular expressions. It escapes the pattern with Regex.Escape,
 * replaces two escaped sequences with other text, and wraps the result in a fixed prefix and
 * suffix. The constructors pass the converted pattern straight to Regex.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class WildcardRegex : Regex
{
	public static string ConvertWildcardToPattern(string pattern)
	{
		// Escaping first makes every literal metacharacter inert, so only the replaced sequences
		// carry regex meaning.
		return StringDecoder.mdm(StringTable.mds(75883), 59621) + Escape(pattern).Replace(StringDecoder.mdm(StringTable.mds(76340), 60740), StringDecoder.mdm(StringTable.mds(79307), 63027)).Replace(StringDecoder.mdm(StringTable.mds(79298), 59649), StringDecoder.mdm(StringTable.mds(79834), 60059)) + StringDecoder.mdm(StringTable.mds(79830), 63478);
	}

	/// <summary>
	/// True when the pattern contains any character from a fixed set; a null pattern throws.
	/// </summary>
	public static bool ContainsWildcard(string pattern)
	{
		return !(pattern.IndexOfAny(StringDecoder.mdm(StringTable.mds(79618), 58330).ToCharArray()) < 0);
	}

	public WildcardRegex(string pattern)
		: base(ConvertWildcardToPattern(pattern))
	{
	}

	public WildcardRegex(string pattern, RegexOptions options)
		: base(ConvertWildcardToPattern(pattern), options)
	{
	}
}
