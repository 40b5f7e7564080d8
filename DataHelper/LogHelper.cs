/*
 * Appends one timestamped line per call to a daily file under the application's Log folder. Each
 * line is tagged ERROR or INFO and carries the caller's type name.
 */
using System;
using System.IO;

namespace DataHelper
{
    /// <summary>
    /// 日志，写在程序目录的 Log\yyyyMMdd.log
    /// </summary>
    public static class LogHelper
    {
        private static readonly object lockObj = new object();

        public static void WriteLog(Type type, string message)
        {
            Write("ERROR", type, message);
        }

        public static void WriteInfoLog(Type type, string message)
        {
            Write("INFO", type, message);
        }

        private static void Write(string level, Type type, string message)
        {
            // Any failure while logging is swallowed, so writing a log line does not throw to the
            // caller.
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                // The lock serialises appends from concurrent threads to the same file.
                lock (lockObj)
                {
                    Directory.CreateDirectory(dir);
                    // The file name comes from the current day, so the first call after midnight
                    // starts a new file. A null type leaves the type field empty.
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + level + " " + (type == null ? "" : type.FullName) + " " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
