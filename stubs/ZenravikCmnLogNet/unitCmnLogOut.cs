// Replacement for ZenravikCmnLogNet's log writer: it appends one tab-separated line per call to
// the file that loggerSetting names.
using System;
using System.IO;

namespace ZenravikCmnLogNet
{
    public enum severity_level
    {
        ERR,
        WARN,
        INFO,
        DEBUG,
    }

    public enum InOutType
    {
        IN,
        OUT,
        EVENT,
    }

    public class unitCmnLogOut : IDisposable
    {
        private loggerSetting setting;
        private readonly object fileLock = new object();

        public void initLotSetting(loggerSetting loggerSetting)
        {
            this.setting = loggerSetting;
        }

        /// <summary>
        /// Time stamp first, then every field in the order given.
        /// </summary>
        public void outPutLog(severity_level level, string processFile, string threadId, string callerFile, string callerLine, string callerMember, InOutType inOutType, string message, string messageId)
        {
            string line = string.Join("\t", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"), level, processFile, threadId, callerFile, callerLine, callerMember, inOutType, message, messageId);
            lock (fileLock)
            {
                File.AppendAllText(this.setting.LogFilePath, line + Environment.NewLine);
            }
        }

        public void Dispose()
        {
        }
    }
}
