/******************************************************************************
'Natural' sorting is where, for example, "Pic1.png", "Pic10.png" and "Pic20.png"
would be sorted as 1,10,20 rather than 1,20,10

The class can be reused by creating additional instances
******************************************************************************/

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class NaturalSortComparer : IDisposable, IComparer<string>
{
    /// <summary>
    /// Caches each string's split parts, so a sort splits each distinct string only once. The cache
    /// grows with every distinct string compared until Dispose.
    /// </summary>
    private Dictionary<string, string[]> table;

    private bool isAscending;

    public NaturalSortComparer(bool inAscendingOrder = true)
    {
        this.isAscending = inAscendingOrder;

        this.table = new Dictionary<string, string[]>();
    }

    int IComparer<string>.Compare(string x, string y)
    {
        // Equal strings return 0 without touching the cache.
        if (x == y)
        {
            return 0;
        }

        string[] x1;
        if (!this.table.TryGetValue(x, out x1))
        {
            // Spaces are removed, and the capturing group makes Regex.Split keep the digit runs.
            // For example, "Pic10.png" becomes "Pic", "10", ".png", and a string that starts with
            // digits gets an empty first part.
            x1 = Regex.Split(x.Replace(" ", string.Empty), "([0-9]+)");
            this.table.Add(x, x1);
        }

        string[] y1;
        if (!this.table.TryGetValue(y, out y1))
        {
            y1 = Regex.Split(y.Replace(" ", string.Empty), "([0-9]+)");
            this.table.Add(y, y1);
        }

        int returnValue;
        // The first differing part decides. For example, "Pic2" and "Pic10" differ at "2" versus
        // "10", which compare as the numbers 2 and 10.
        for (int i = 0; i < x1.Length && i < y1.Length; i++)
        {
            if (x1[i] != y1[i])
            {
                returnValue = PartCompare(x1[i], y1[i]);
                return isAscending ? returnValue : -returnValue;
            }
        }

        // When all shared parts match, the string with more parts sorts first in ascending order.
        if (y1.Length > x1.Length)
        {
            returnValue = 1;
        }
        else if (x1.Length > y1.Length)
        {
            returnValue = -1;
        }
        else
        {
            returnValue = 0;
        }

        return isAscending ? returnValue : -returnValue;
    }

    public int Compare(string x, string y)
    {
        return ((IComparer<string>)this).Compare(x, y);
    }

    private static int PartCompare(string left, string right)
    {
        int x, y;
        // If either part is not an int (including a digit run too long for int), ordinary
        // culture-aware string comparison is used.
        if (!int.TryParse(left, out x))
        {
            return left.CompareTo(right);
        }

        if (!int.TryParse(right, out y))
        {
            return left.CompareTo(right);
        }

        return x.CompareTo(y);
    }

    public void Dispose()
    {
        // After Dispose the table is null, so any later Compare call on uncached strings throws.
        this.table.Clear();
        this.table = null;
    }
}
