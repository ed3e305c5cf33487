/*
 * Gives one process-wide entry point for writing log lines and for looking up translated message
 * text. Each instance method reaches the shared object through Getinstance, so calls on any
 * LoggerMessage act on the same LoggerMessageModel. That model holds the log writer and the
 * optional translator. Initialize must run first: until it does, MessageLogger is null and every
 * Log, LogERR, GetMessage and GetCulturelList call throws NullReferenceException. Each log call
 * adds the main module path of the process, the thread id, and the caller's file, line and member
 * before handing the line to the writer.
 */
using ZenravikCmnLogNet;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using unitCmnMessageLoggerCsharp.messageTranslation;

namespace unitCmnMessageLoggerCsharp
{
    public class LoggerMessage : IDisposable
    {
        /// <summary>
        /// The shared object, stored by whichever of the constructor or Getinstance swaps it in
        /// first; no code sets it back.
        /// </summary>
        private static LoggerMessage instance;
        /// <summary>
        /// Only the field on the shared instance is read or written; it stays null until Initialize
        /// runs.
        /// </summary>
        private LoggerMessageModel MessageLogger;

        public static LoggerMessage Getinstance
        {
            get
            {
                if (instance == null)
                {
                    // CompareExchange stores only while instance is still null, so racing threads
                    // all return the first object stored and extra objects built in the race are
                    // dropped. The new object's constructor normally stores itself already, which
                    // makes this swap a no-op.
                    Interlocked.CompareExchange(ref instance, new LoggerMessage(), null);
                }
                return instance;
            }
        }
        public LoggerMessage()
        {
            // The first LoggerMessage ever constructed, whether by new or through Getinstance,
            // becomes the shared instance; later ones only forward to it.
            if (instance == null)
            {
                Interlocked.CompareExchange(ref instance, this, null);
            }
        }

        public void Initialize(loggerSetting loggerSetting, MessageSetting TrancerateSetting)
        {
            try
            {
                // Replaces any earlier model on the shared instance without disposing it, so
                // calling Initialize again switches settings for every caller. A null
                // TrancerateSetting leaves translation off.
                Getinstance.MessageLogger = new LoggerMessageModel(loggerSetting, TrancerateSetting);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }



        ~LoggerMessage()
        {
            if (this == instance)
                Dispose();

        }
        /// <summary>
        /// Always disposes the shared instance's model, whichever object is disposed. Only the shared
        /// instance's finalizer calls this too.
        /// </summary>
        public void Dispose()
        {
            if (Getinstance.MessageLogger != null)
                Getinstance.MessageLogger.Dispose();
            GC.Collect();
        }
        public void Log(severity_level loglevel, InOutType inOutType, string message, string messageId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            try
            {
                // The thread id is written as eight upper-case hex digits: id 26 gives "0000001A".
                int id = Thread.CurrentThread.ManagedThreadId;
                // Only the file name of the compile-time caller path is logged; a path ending in
                // \src\Main.cs gives "Main.cs".
                string FilePath = Path.GetFileName(callerFilePath);
                Getinstance.MessageLogger.Logger.outPutLog(loglevel, Process.GetCurrentProcess().MainModule.FileName, id.ToString("X8"), FilePath, callerLineNumber.ToString(), callerMemberName, inOutType, message, messageId);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        public void LogERR(Exception ex, string message, string messageId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            try
            {
                int id = Thread.CurrentThread.ManagedThreadId;
                string FilePath = Path.GetFileName(callerFilePath);
                // Always logged at ERR as an EVENT. The exception's full ToString text, stack
                // trace included, follows the message after a tab.
                Getinstance.MessageLogger.Logger.outPutLog(severity_level.ERR, Process.GetCurrentProcess().MainModule.FileName, id.ToString("X8"), FilePath, callerLineNumber.ToString(), callerMemberName, InOutType.EVENT, message + "\t" + ex.ToString(), messageId);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public string GetMessage(string messageID)
        {
            try
            {
                // Translation is off when Initialize got a null TrancerateSetting; lookups then
                // give an empty string rather than the key.
                if (Getinstance.MessageLogger.TranceMessage == null)
                {
                    return string.Empty;
                }

                // Uses the translator's current language; a key with no entry comes back
                // unchanged.
                return Getinstance.MessageLogger.TranceMessage.Trancrat(messageID);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public string GetMessage(string messageID, params string[] arg)
        {
            try
            {

                if (Getinstance.MessageLogger.TranceMessage == null)
                {
                    return string.Empty;
                }
                // Each argument is itself treated as a message key and translated before
                // formatting, and an argument with no entry passes through as is. Example: text
                // "{0} failed" with arg "k_save" whose entry is "Saving" gives "Saving failed".
                // string.Format throws if the text names more placeholders than there are args.
                string[] argText = new string[arg.Length];
                for (int i = 0; i < arg.Length; i++)
                {
                    argText[i] = Getinstance.MessageLogger.TranceMessage.Trancrat(arg[i]);
                }
                string text = Getinstance.MessageLogger.TranceMessage.Trancrat(messageID);
                return string.Format(text, argText);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public string GetMessage(string local, string messageID)
        {
            try
            {
                if (Getinstance.MessageLogger.TranceMessage == null)
                {
                    return string.Empty;
                }

                // Also switches the translator's stored language to local's file, always in the
                // one-column mode and in the multi-column mode whenever the key is found. Later
                // calls without a culture then use it.
                return Getinstance.MessageLogger.TranceMessage.Trancrat(local, messageID);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public string GetMessage(string local, string messageID, params string[] arg)
        {
            try
            {

                if (Getinstance.MessageLogger.TranceMessage == null)
                {
                    return string.Empty;
                }
                string[] argText = new string[arg.Length];
                for (int i = 0; i < arg.Length; i++)
                {
                    // The arguments and the format text are all looked up in local.
                    argText[i] = Getinstance.MessageLogger.TranceMessage.Trancrat(local, arg[i]);
                }
                string text = Getinstance.MessageLogger.TranceMessage.Trancrat(local, messageID);
                return string.Format(text, argText);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
		
		 public Culture[] GetCulturelList(string local ,bool Isconvert)
        {

            Culture[] cultures = null;
            int i = 0;
            try
            {
                if (Getinstance.MessageLogger.TranceMessage == null)
                {
                    // Returns null, not an empty array, when translation is off.
                    return null;
                }
                // Holds the cultures flagged IsUseList in the file map, in map order.
                cultures = Getinstance.MessageLogger.TranceMessage.GetlocalList;
                if (Isconvert)
                {
                    for (i = 0; i < cultures.Length; i++)
                    {
                        // Display names come from the entries keyed "k_translation_" plus the file
                        // name, such as "k_translation_English", in local. An absent entry makes
                        // that key string itself the name, which is written into the returned
                        // elements.
                        cultures[i].DisplayName = Getinstance.MessageLogger.TranceMessage.Trancrat(local, "k_translation_" + cultures[i].FileName);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return cultures;
        }

    }
}
