/*
 * Appends timestamped messages to a per-day log file in the temp directory, named after the
 * executing assembly as Name_MM_dd_yyyy.log. Writing happens only while the static switch is on. A
 * single lock serializes all callers. On the first enabled call of each day, it creates or
 * retargets the settings helper for that day's path, then reopens the file to append one line.
 */
using System;
using System.Threading;
using System.IO;
using System.Reflection;
using System.ServiceProcess;

using SelreMex.Settings;
namespace SelreMex.Kernel
{
    public class Log
    {
        /// <summary>
        /// Off by default; while it is false, LogWriter returns without touching the disk.
        /// </summary>
        public static bool bLogOnOff = false;
        private static InIFileHelper ServiceLogWriter = null;
        #region [ Thread Safe Logger ]

        private static readonly object locker = new object();
        /// <summary>
        /// Starts empty, so the first enabled call always takes the day-change branch.
        /// </summary>
        private static string sLogDay = "";
        /// <summary>
        /// Write Log
        /// </summary>
        public static void LogWriter(string sMessage)
        {
            // Serializes every caller, so lines from different threads do not interleave and the
            // day rollover is not raced.
            lock (locker)
            {
                if (bLogOnOff == true)
                {
                    if (sLogDay != DateTime.Now.ToString("MM_dd_yyyy"))
                    {
                        sLogDay = DateTime.Now.ToString("MM_dd_yyyy");
                        // The helper is created only once; on later days it is pointed at the new
                        // file through newFile.
                        if (ServiceLogWriter == null)
                        {
                            ServiceLogWriter = new InIFileHelper(Path.Combine(Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name + "_" + DateTime.Now.ToString("MM_dd_yyyy") + ".log"));
                        }
                        else
                        {
                            ServiceLogWriter.newFile(Path.Combine(Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name + "_" + DateTime.Now.ToString("MM_dd_yyyy") + ".log"));
                        }
                    }


                    // Each call opens, appends and closes the file, so no handle is held between
                    // calls. A written line looks like "MM-dd-yyyy HH:mm:ss.fff |=message".
                    var writer = TextWriter.Synchronized(File.AppendText(Path.Combine(Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name + "_" + DateTime.Now.ToString("MM_dd_yyyy") + ".log")));
                    writer.WriteLine(string.Format("{0} |={1}", DateTime.Now.ToString("MM-dd-yyyy HH:mm:ss.fff"), sMessage));

                    writer.Flush();
                    writer.Dispose();
                    writer.Close();
                }
            }
        }
        #endregion
    }
}
