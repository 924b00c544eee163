/*
 * Orders ints ascending, returning exactly -1, 0 or 1.
 */
using System.Collections.Generic;

public class IntComparer : IComparer<int>
{
    public IntComparer()
    { }

    public int Compare(int x, int y)
    {
        return (x == y) ? 0 : ((x < y) ? -1 : 1);
    }
}
