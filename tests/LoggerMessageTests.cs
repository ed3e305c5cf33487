/*
 * Checks LoggerMessage and Message against a fresh temporary folder for each test.
 * TranslationFolder writes a culture map and two .tfd language files, and the Initialize helper
 * then re-initialises the process-wide instance with a log file in that folder. The files must be
 * written before Initialize reads them. Because the instance is shared, every test that uses it
 * calls Initialize first rather than relying on what an earlier test left.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;
using ZenravikCmnLogNet;
using unitCmnMessageLoggerCsharp.messageTranslation;

namespace unitCmnMessageLoggerCsharp.Tests
{
    /// <summary>
    /// LoggerMessage is shared by the whole process, so all its tests live in this one class.
    /// </summary>
    public class LoggerMessageTests : TempFolder
    {
        /// <summary>
        /// Returns the line number of its own call site, which the compiler fills in through
        /// CallerLineNumber.
        /// </summary>
        private static int Here([CallerLineNumber] int line = 0)
        {
            return line;
        }

        private string LogFile
        {
            get { return Path.Combine(dir, "app.log"); }
        }

        /// <summary>
        /// A map of en, en-US (not listed) to English and ja-JP to Japanese, and both files.
        /// </summary>
        private MessageSetting TranslationFolder(string locale)
        {
            // en-US is mapped with IsUseList false, so it translates through English.tfd yet is
            // left out of culture lists, as the later assertions show.
            File.WriteAllText(Path.Combine(dir, "LocalFileMap.xml"),
                "<LocaleFileMap><Culture>" +
                "<Culture><ID>1</ID><IsUseList>true</IsUseList><Culturename>en</Culturename><FileName>English</FileName></Culture>" +
                "<Culture><ID>2</ID><IsUseList>false</IsUseList><Culturename>en-US</Culturename><FileName>English</FileName></Culture>" +
                "<Culture><ID>3</ID><IsUseList>true</IsUseList><Culturename>ja-JP</Culturename><FileName>Japanese</FileName></Culture>" +
                "</Culture></LocaleFileMap>");
            // Besides the header line and font settings, the English file holds a text with a
            // leading space, a key containing an apostrophe, a repeated key, and the
            // k_translation_ keys whose texts become the cultures' display names.
            File.WriteAllLines(Path.Combine(dir, "English.tfd"), new[] { "[English]", "FontName=Arial", "ShlinkRate=100",
                "<k_ok>= OK", "<k_open>=Open {0}", "<k_file>=file", "<it's>=It is", "<k_dup>=first", "<k_dup>=second",
                "<k_translation_English>=English", "<k_translation_Japanese>=Japanese" });
            // The Japanese file has no header line and lacks the apostrophe and repeated keys.
            File.WriteAllLines(Path.Combine(dir, "Japanese.tfd"), new[] { "FontName=Gothic", "ShlinkRate=90",
                "<k_ok>=Hai", "<k_open>={0} wo hiraku", "<k_file>=fairu",
                "<k_translation_English>=Eigo", "<k_translation_Japanese>=Nihongo" });
            return new MessageSetting { MessageTracelateDirPath = dir, Locale = locale };
        }

        private LoggerMessage Initialize(MessageSetting setting)
        {
            // The shared instance, re-initialised by every test that calls this helper.
            LoggerMessage logger = LoggerMessage.Getinstance;
            logger.Initialize(new loggerSetting { LogFilePath = LogFile }, setting);
            return logger;
        }

        [Fact]
        public void Log_and_LogERR_write_their_line()
        {
            LoggerMessage logger = Initialize(null);
            // Here and Log share one source line, so the number Here returns is the caller line
            // the log is expected to record.
            int line = Here(); logger.Log(severity_level.INFO, InOutType.IN, "hello", "M001");
            logger.LogERR(new InvalidOperationException("boom"), "failed", "E001");

            string[] lines = File.ReadAllLines(LogFile);
            // The logger is expected to write the thread id as eight uppercase hexadecimal digits.
            string thread = Thread.CurrentThread.ManagedThreadId.ToString("X8");
            string[] info = lines[0].Split('\t');
            Assert.Equal("INFO", info[1]);
            // Skipping three fields drops the time stamp, level and process file. That leaves
            // thread id, caller file name without its folder, caller line, caller member,
            // direction, message and message id.
            Assert.Equal(new[] { thread, "LoggerMessageTests.cs", line.ToString(), "Log_and_LogERR_write_their_line", "IN", "hello", "M001" }, info.Skip(3));
            string[] err = lines[1].Split('\t');
            // For LogERR the direction is EVENT, and field 9 holds the exception type's full name,
            // a colon and its message.
            Assert.Equal(new[] { "ERR", "EVENT", "failed", "System.InvalidOperationException: boom", "E001" },
                new[] { err[1], err[7], err[8], err[9], err[10] });
        }

        [Fact]
        public void Without_a_MessageSetting_nothing_is_translated()
        {
            LoggerMessage logger = Initialize(null);
            // With no MessageSetting, GetMessage gives an empty string rather than the key, and
            // the culture list is null.
            Assert.Equal("", logger.GetMessage("k_ok"));
            Assert.Null(logger.GetCulturelList("en", true));
        }

        [Fact]
        public void GetMessage_translates_one_language_at_a_time()
        {
            LoggerMessage logger = Initialize(TranslationFolder(""));
            // A blank locale selects one-file mode: asking for ja-JP loads Japanese.tfd, and the
            // next call without a culture keeps using it.
            Assert.Equal("Hai", logger.GetMessage("ja-JP", "k_ok"));
            Assert.Equal("Hai", logger.GetMessage("k_ok"));
            // The text after '=' in English.tfd starts with a space that the result no longer has.
            Assert.Equal("OK", logger.GetMessage("en", "k_ok"));
            // A key absent from the loaded file comes back unchanged.
            Assert.Equal("k_missing", logger.GetMessage("k_missing"));
            // A key repeated within one file keeps its first text.
            Assert.Equal("first", logger.GetMessage("k_dup"));
        }

        [Fact]
        public void GetMessage_fills_arguments_with_their_translations_on_any_instance()
        {
            Initialize(TranslationFolder(""));
            // A new instance, not Getinstance, is expected to reach the translations loaded
            // through Initialize.
            LoggerMessage later = new LoggerMessage();
            // Arguments are keys too: k_file is translated to fairu before it fills {0}.
            Assert.Equal("fairu wo hiraku", later.GetMessage("ja-JP", "k_open", "k_file"));
            // en-US is unlisted but still mapped to English.tfd.
            Assert.Equal("Open file", later.GetMessage("en-US", "k_open", "k_file"));
            // Without a culture the call uses the file loaded last, which is English here after
            // the en-US call.
            Assert.Equal("Open file", later.GetMessage("k_open", new[] { "k_file" }));
            // Display names come from each listed culture's k_translation_<FileName> key in the
            // asked language, so en-US does not appear.
            Assert.Equal(new[] { "Eigo", "Nihongo" }, later.GetCulturelList("ja-JP", true).Select(c => c.DisplayName));
            // Finalizing a later instance leaves the shared model working.
            new Action(() => new LoggerMessage())();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal("Hai", LoggerMessage.Getinstance.GetMessage("ja-JP", "k_ok"));
        }

        [Fact]
        public void All_files_mode_starts_in_the_set_locale_and_answers_in_the_asked_one()
        {
            // A set locale selects all-files mode, which loads every mapped file at start and
            // begins in ja-JP.
            MessageSetting setting = TranslationFolder("ja-JP");
            LoggerMessage logger = Initialize(setting);
            Assert.Equal("Hai", logger.GetMessage("k_ok"));
            Assert.Equal("OK", logger.GetMessage("en", "k_ok"));
            // The key it's, with its apostrophe, exists only in English.tfd.
            Assert.Equal("It is", logger.GetMessage("it's"));
            // Here every line is merged into one row per key, so the last text wins.
            Assert.Equal("second", logger.GetMessage("k_dup"));
            // Asked in en, the display names are the English texts.
            Culture[] cultures = logger.GetCulturelList("en", true);
            Assert.Equal(new[] { "en", "ja-JP" }, cultures.Select(c => c.Culturename));
            Assert.Equal(new[] { "English", "Japanese" }, cultures.Select(c => c.DisplayName));
            // A mapped file that is missing stops the start.
            File.Delete(Path.Combine(dir, "Japanese.tfd"));
            Assert.Throws<FileNotFoundException>(() => Initialize(setting));
        }

        [Fact]
        public void Font_name_and_shlink_rate_come_from_the_loaded_file()
        {
            // Message is built directly; in all-files mode it starts with the font name and
            // ShlinkRate of Japanese.tfd, Gothic and 90.
            Message allFiles = new Message(TranslationFolder("ja-JP"));
            Assert.Equal("Gothic", allFiles.GetFontName);
            Assert.Equal(90, allFiles.GetShlinkRate);
            // Translating into en switches those settings to English.tfd's, so the font becomes
            // Arial.
            allFiles.Trancrat("en", "k_ok");
            Assert.Equal("Arial", allFiles.GetFontName);

            Message oneFile = new Message(TranslationFolder(""));
            // In one-file mode the settings follow the file loaded for the requested culture.
            oneFile.Trancrat("ja-JP", "k_ok");
            Assert.Equal("Gothic", oneFile.GetFontName);
            Assert.Equal(90, oneFile.GetShlinkRate);
            // Unknown cultures fall back to English.
            oneFile.Trancrat("fr", "k_ok");
            // 100 is English.tfd's ShlinkRate.
            Assert.Equal(100, oneFile.GetShlinkRate);
        }
    }
}
