using System.IO;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 文件列表
    /// </summary>
    public static class FileList
    {
        /// <summary>
        /// The files under root whose extension is ext (given without the dot).
        /// </summary>
        public static string[] GetFileWithExtension(string root, string ext, SearchOption searchOption)
        {
            return Directory.GetFiles(root, "*." + ext, searchOption);
        }
    }
}
