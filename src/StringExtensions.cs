/*
 * Strips one leading “ and one trailing ” from a string; null or empty input gives null.
 */
using System;

public static class StringExtensions
{
    private const char LeftQuote = '“';
    private const char RightQuote = '”';

    public static string RemoveQuotes(this string alias)
    {
        if (string.IsNullOrEmpty(alias)) return null;
        if (alias.IndexOf(LeftQuote) == 0)
        {
            alias = alias.Substring(1);
        }
        // For example, “ab” becomes ab, but “a” becomes a” because only two characters remain
        // after the left quote is removed.
        if (alias.IndexOf(RightQuote) == alias.Length - 1 && alias.Length > 2)
        {
            alias = alias.Substring(0, alias.Length - 1);
        }

        return alias;

    }
}
