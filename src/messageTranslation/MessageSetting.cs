/*
 * Holds message-translation settings whose getters substitute defaults for blank values.
 */
using System;
using System.Globalization;
using System.IO;

namespace unitCmnMessageLoggerCsharp.messageTranslation
{
    public class MessageSetting
    {
        //メッセージファイルの存在するフォルダパス
        private string TracelateDirPath;

        /// <summary>
        /// The first read of a blank value stores CurrentDirectory\LocalFile, so later changes to
        /// the working directory do not affect it.
        /// </summary>
        public string MessageTracelateDirPath
        {
            get
            {
                if(string.IsNullOrWhiteSpace(this.TracelateDirPath ))
                {
                    this.TracelateDirPath = Path.Combine(Environment.CurrentDirectory, "LocalFile");
                }
                return this.TracelateDirPath;
            }
            set { this.TracelateDirPath = value; }
        }

        //Locale
        private string _locale;
        public string Locale
        {
            get
            {
                if(string.IsNullOrWhiteSpace(this._locale))
                {
                    return CultureInfo.CurrentCulture.Name;
                }
                return _locale;
            }
            set { _locale = value; }
        }

        /// <summary>
        /// Checks the stored field rather than Locale, so when no locale is set, Locale returns the
        /// current culture's name while this still reports true.
        /// </summary>
        public bool IsAllCulture
        {
            get
            {
                return string.IsNullOrWhiteSpace(this._locale);
            }
        }

    }
}
