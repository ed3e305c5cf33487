/*
 * Sets up one logger that writes to Example.log beside the executable and translates from the
 * LocalFile folder, in the locale given as the first argument. It then prints a few lookups and
 * the listed cultures, logs a caught exception, and finally prints the whole log file.
 */
using System;
using System.IO;
using ZenravikCmnLogNet;
using unitCmnMessageLoggerCsharp;
using unitCmnMessageLoggerCsharp.messageTranslation;

namespace Example
{
    /// <summary>
    /// Logs, translates in the language given as the first argument (blank: one file at a time)
    /// and prints the log.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string locale = args.Length > 0 ? args[0] : "";
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string logFile = Path.Combine(dir, "Example.log");
            // Starts the log empty so the final print shows only this run's lines; File.Delete
            // does nothing when the file is absent.
            File.Delete(logFile);

            LoggerMessage logger = new LoggerMessage();
            logger.Initialize(new loggerSetting { LogFilePath = logFile },
                              new MessageSetting { MessageTracelateDirPath = Path.Combine(dir, "LocalFile"), Locale = locale });
            logger.Log(severity_level.INFO, InOutType.IN, "Example started", "M001");

            Console.WriteLine(logger.GetMessage("k_hello"));
            Console.WriteLine(logger.GetMessage("k_open", new[] { "k_file" }));
            Console.WriteLine(logger.GetMessage("k_missing"));
            Console.WriteLine(logger.GetMessage("ja-JP", "k_hello"));
            foreach (Culture culture in logger.GetCulturelList(locale, true))
            {
                Console.WriteLine(culture.Culturename + ": " + culture.DisplayName);
            }

            try
            {
                // Thrown only so that LogERR receives a real caught exception.
                throw new InvalidOperationException("Example failure");
            }
            catch (Exception ex)
            {
                logger.LogERR(ex, "Caught an exception", "E001");
            }
            Console.Write(File.ReadAllText(logFile));
        }
    }
}
