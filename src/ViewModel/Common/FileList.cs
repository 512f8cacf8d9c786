using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 文件列表
    /// </summary>
    public static class FileList
    {
        /// <summary>
        /// The files under root whose extension is ext (with or without the dot, any case). A
        /// folder that does not exist gives an empty list, so a caller on another machine goes on.
        /// </summary>
        public static List<string> GetFileWithExtension(string root, string ext, SearchOption searchOption)
        {
            if (!Directory.Exists(root))
            {
                return new List<string>();
            }
            string extension = "." + ext.TrimStart('.');
            return Directory.GetFiles(root, "*", searchOption)
                .Where(f => string.Equals(Path.GetExtension(f), extension, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }
    }
}
