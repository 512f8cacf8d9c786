using System;
using System.IO;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 日志：appends time-stamped lines to log.txt beside the program. Info records what the
    /// device reported, Debug the exceptions caught. Callers log from timer and worker threads,
    /// so writes are serialised, and a failed write is dropped: logging never throws into the
    /// catch blocks that call it.
    /// </summary>
    public class ReadAndWritetxt
    {
        public static ReadAndWritetxt Instance { get; } = new ReadAndWritetxt();

        private readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");
        private readonly object sync = new object();

        private ReadAndWritetxt()
        {
        }

        public void Info(string text)
        {
            Write("INFO", text);
        }

        public void Debug(string text)
        {
            Write("DEBUG", text);
        }

        private void Write(string level, string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + text + Environment.NewLine;
            lock (sync)
            {
                try
                {
                    File.AppendAllText(path, line);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
