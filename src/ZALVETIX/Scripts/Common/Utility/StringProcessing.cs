/*
 * Picks the candidate closest to a name by edit distance, ignoring case.
 */
using System;
using System.Linq;

namespace ZALVETIX.Scripts.Common.Utility
{
    public static class StringProcessing
    {
        public static string FindClosestString(string name, string[] candidates)
        {
            // OrderBy is stable, so on a tie the earlier candidate wins; an empty array gives
            // null.
            return candidates.OrderBy(candidate => EditDistance(name.ToLowerInvariant(), candidate.ToLowerInvariant())).FirstOrDefault();
        }

        // Levenshtein distance
        private static int EditDistance(string a, string b)
        {
            var d = new int[a.Length + 1, b.Length + 1];
            for (var i = 0; i <= a.Length; i++)
            {
                d[i, 0] = i;
            }
            for (var j = 0; j <= b.Length; j++)
            {
                d[0, j] = j;
            }
            for (var i = 1; i <= a.Length; i++)
            {
                for (var j = 1; j <= b.Length; j++)
                {
                    var substitution = d[i - 1, j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1);
                    // Each cell takes the cheapest of substitution, deletion or insertion. For
                    // example, "cat" to "cut" costs 1 for one substitution.
                    d[i, j] = Math.Min(substitution, Math.Min(d[i - 1, j], d[i, j - 1]) + 1);
                }
            }
            return d[a.Length, b.Length];
        }
    }
}
