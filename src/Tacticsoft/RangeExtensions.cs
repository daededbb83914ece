/*
 * Adds two queries to the social-platforms Range struct: the last index it covers, and whether a
 * number falls in from up to from + count.
 */
using UnityEngine.SocialPlatforms;

namespace Tacticsoft
{
    internal static class RangeExtensions
    {
        public static int Last(this Range range)
        {
            // For from 3 and count 4 this gives 6; an empty range throws.
            return range.count != 0 ? range.@from + range.count - 1 : throw new System.InvalidOperationException("Empty range has no to()");
        }

        public static bool Contains(this Range range, int num)
        {
            return num >= range.@from && num < range.@from + range.count;
        }
    }
}
