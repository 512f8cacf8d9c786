using System.IO;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 文件列表
    /// </summary>
    public static class FileList
    {
        /// <summary>
        /// The files under root whose extension is ext (given without the dot). A folder that does
        /// not exist gives no files, so a caller on another machine goes on.
        /// </summary>
        public static string[] GetFileWithExtension(string root, string ext, SearchOption searchOption)
        {
            return Directory.Exists(root) ? Directory.GetFiles(root, "*." + ext, searchOption) : new string[0];
        }
    }
}
