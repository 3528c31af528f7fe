/*
 * Compares dotted numeric version strings part by part and returns 1, -1 or 0 in the manner of a
 * comparer.
 */
using System.Linq;


namespace ValreDex.Application.Extensions
{
    public static class CompareVersions
    {

        public static int CompareVersion(this string version, string versionToCompare)
        {

            int[] versionArray;
            int[] versionToCompareArray;

            try
            {
                versionArray = version.Split('.').Select(v => int.Parse(v)).ToArray();
            }
            catch
            {
                // A null or non-numeric version becomes the single part 0, so "abc" compares equal
                // to "0".
                versionArray = new int[1];
            }

            try
            {
                versionToCompareArray = versionToCompare.Split('.').Select(v => int.Parse(v)).ToArray();
            }
            catch
            {
                versionToCompareArray = new int[1];
            }

            var maxLength = versionArray.Length;

            if (maxLength < versionToCompareArray.Length)
            {
                maxLength = versionToCompareArray.Length;
            }

            for (int i = 0; i < maxLength; ++i)
            {
                // When every shared part is equal, the longer version counts as greater, so "1.2"
                // against "1.2.0" returns -1 even though the extra part is zero.
                if (i >= versionArray.Length)
                {
                    return -1;
                }
                if (i >= versionToCompareArray.Length)
                {
                    return 1;
                }
                // Parts compare as integers, not text, so "1.10" is greater than "1.9".
                if (versionArray[i] > versionToCompareArray[i])
                {
                    return 1;
                }
                if (versionArray[i] < versionToCompareArray[i])
                {
                    return -1;
                }
            }

            return 0;

        }
    }
}
