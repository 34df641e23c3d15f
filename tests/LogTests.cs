/*
 * Checks that Log.LogWriter appends a time-stamped line to the day's file only while logging is
 * on, and that lines already in the file are kept.
 */
using System;
using System.IO;
using System.Linq;
using SelreMex.Kernel;
using Xunit;

namespace SelreMex.Tests
{
    public class LogTests
    {
        private static string LogPath()
        {
            // Must match the name Log gives its file, since the test reads whatever this path
            // points to.
            return Path.Combine(Path.GetTempPath(), typeof(Log).Assembly.GetName().Name + "_" + DateTime.Now.ToString("MM_dd_yyyy") + ".log");
        }

        [Fact]
        public void LogWriterAppendsTheStampedMessageOnlyWhenLoggingIsOn()
        {
            // A new Guid makes the message unique, so lines from other runs cannot match it.
            string sMessage = "log test " + Guid.NewGuid();
            // A line from an earlier run of the same day must survive the first write.
            File.AppendAllText(LogPath(), "earlier " + sMessage + Environment.NewLine);
            Log.bLogOnOff = true;
            Log.LogWriter(sMessage);
            string[] lines = File.ReadAllLines(LogPath());
            string sLast = lines.Last();
            Assert.Equal("earlier " + sMessage, lines[lines.Length - 2]);
            Assert.EndsWith(" |=" + sMessage, sLast);
            // Strips the message and its 3-character " |=" separator to leave the stamp. A
            // 40-character line with a 14-character message leaves 23 characters, the length of
            // this format. ParseExact throws, failing the test, if the stamp does not fit.
            DateTime.ParseExact(sLast.Substring(0, sLast.Length - sMessage.Length - 3), "MM-dd-yyyy HH:mm:ss.fff", null);

            Log.bLogOnOff = false;
            Log.LogWriter("not written " + sMessage);
            Assert.Equal(sLast, File.ReadAllLines(LogPath()).Last());
        }
    }
}
