using System;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 日志 of the light-curtain part: written to the same file as ReadAndWritetxt, exceptions
    /// as Debug lines.
    /// </summary>
    public static class Log
    {
        public static void Error(Exception e)
        {
            ReadAndWritetxt.Instance.Debug(e.ToString());
        }

        public static void Info(string text)
        {
            ReadAndWritetxt.Instance.Info(text);
        }
    }
}
