/*
 * Joins three URL segments with single slashes, after trimming at most one slash from each end of
 * each segment.
 */
namespace ValreDex.Application.Extensions
{
    public static class PathExtensions
    {
        public static string CombineUrl(string path1, string path2, string path3)
        {
            path1 = FixPathString(path1);
            path2 = FixPathString(path2);
            path3 = FixPathString(path3);

            var pathFixed = $"{path1}/{path2}/{path3}";

            // Only an empty path3 leaves a trailing slash here. For example, ("a/", "/b", "")
            // gives "a/b/" and then "a/b".
            if (pathFixed.EndsWith("/"))
                pathFixed = pathFixed.Remove(pathFixed.Length - 1);

            return pathFixed;
        }

        private static string FixPathString(string path)
        {
            // At most one slash is removed from each side, so "//x" still keeps one leading slash.
            if (path.EndsWith("/"))
                path = path.Remove(path.Length - 1);

            if (path.StartsWith("/"))
                path = path.Remove(0, 1);

            return path;
        }
    }
}
