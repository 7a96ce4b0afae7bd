/*
 * Path helpers that turn backslashes into forward slashes and drop one leading slash. UnifyPath
 * and GetDirectoryName pass their result through TrimSlash, and Combine joins the parts with '/'
 * before the same cleanup.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// 文件路径处理工具类
    /// </summary>
    public static class LJPath
    {
        /// <summary>
        /// Trims slash and backslash.
        /// </summary>
        /// <param name="sb">Sb.</param>
        private static void TrimSlash(StringBuilder sb)
        {
            // Walks from the end, and a leading slash is removed only when the loop reaches index
            // 0. So \a\b becomes a/b, while //a loses only one slash and stays /a.
            for (int i = sb.Length - 1; i >= 0; i--)
            {
                if (sb[i] == '\\')
                {
                    sb[i] = '/';
                }

                if (i > 0 && sb[i - 1] == '\\')
                {
                    sb[i - 1] = '/';
                }

                if (sb[i] == '/' && i == 0)
                {
                    sb.Remove(i, 1);
                }
            }
        }

        /// <summary>
        /// 是否有非法文件字符。
        /// </summary>
        private static bool HasInvalidChars(string path)
        {
            var invalidChars = Path.GetInvalidPathChars();

            foreach (var item in invalidChars)
            {
                if (path.IndexOf(item) > -1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 统一路径为 Unity 支持的格式
        /// </summary>
        /// <returns>The path.</returns>
        /// <param name="path">Path.</param>
        public static string UnifyPath(string path)
        {
            // A null path gives an empty StringBuilder, so a root path, for which
            // Path.GetDirectoryName returns null, comes back as an empty string.
            var sb = new StringBuilder(path);
            TrimSlash(sb);

            return sb.ToString();
        }

        public static string GetDirectoryName(string path)
        {
            return UnifyPath(Path.GetDirectoryName(path));
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// 组合文件路径。
        /// 只有 path[0] 可以是绝对路径，其他 path 中不能含有 ":"。
        /// </summary>
        /// <returns>The combine.</returns>
        public static string Combine(params string[] path)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < path.Length; i++)
            {
                if (path[i] == null)
                {
                    throw new ArgumentNullException(string.Format("The {0} path is null.", i));
                }

                // Only the first part may contain a colon, so a drive letter such as C: is
                // accepted at the start and nowhere else.
                if (i > 0 && path[i].IndexOf(":") > -1)
                {
                    throw new ArgumentException(string.Format("The \"{0}\" is not the first path part.", path[i]));
                }

                if (HasInvalidChars(path[i]))
                {
                    throw new ArgumentNullException(string.Format("The \"{0}\" has invalid char.", path[i]));
                }

                // Each part gets a leading '/', and TrimSlash then removes the first one:
                // Combine("a", "b\c") builds /a/b\c and returns a/b/c. Slashes already at the ends
                // of parts are not merged, so "a/" plus "b" gives a//b.
                sb.AppendFormat("/{0}", path[i]);
            }
            TrimSlash(sb);

            return sb.ToString();
        }
    }
}
