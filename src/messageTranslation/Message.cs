/*
 * Loads message text files named by a culture-to-file map and turns message keys into text in a
 * chosen language, along with a font name and size rate read from the same files. The constructor
 * reads LocalFileMap.xml from the configured directory and then builds a DataTable keyed on the
 * message key. With IsAllCulture set, the table has one text column and holds one language at a
 * time, reloaded by Trancrat when the requested language changes. Otherwise it has one column per
 * distinct file name, and every file is read at construction. CurrentLanguage holds a file name,
 * and Locale maps it back to a culture name.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using unitCmnMessageLoggerCsharp.Util;

namespace unitCmnMessageLoggerCsharp.messageTranslation
{

    public class Message
    {
        /// <summary>
        ///  Massageテーブル
        /// </summary>
        private System.Data.DataTable table;
        /// <summary>
        /// Appended to a file-map file name to form each text file's name, so "English" becomes
        /// "English.tfd".
        /// </summary>
        public string Extension = ".tfd";
        /// <summary>
        /// フォント名
        /// </summary>
        private string[] FontName;
        /// <summary>
        /// フォント倍率
        /// </summary>
        private int[] ShlinkRate;


        private MessageSetting _settingModel;
        private MessageSetting SettingModel
        {
            get { return _settingModel; }
            set { _settingModel = value; }
        }
        /// <summary>
        /// ファイルパス
        /// </summary>
        private string GetFilepath
        {
            // Example: directory C:\msg with language English gives C:\msg\English.tfd.
            get { return _settingModel.MessageTracelateDirPath + "\\" + CurrentLanguage + Extension; }
        }
        /// <summary>
        /// 現在、登録されているカルチャ
        /// </summary>
        private string lang = "";

        /// <summary>
        /// 現在、登録されているカルチャ
        /// </summary>
        private string CurrentLanguage
        {
            get { return lang; }
            // Takes a culture name but stores the file name the map pairs with it. A culture
            // absent from the map, or paired with a blank file name, stores "English".
            set
            {
                string file = "English";
                //Fileマップファイルから該当カルチャのファイル名に変換

                file = FileMap.Culture.Where(row => row.Culturename == value).Select(row => row.FileName).FirstOrDefault();
                if (string.IsNullOrWhiteSpace(file))
                {
                    file = "English";
                }
                lang = file;
            }
        }

        /// <summary>
        /// 過去の、登録されてカルチャ
        /// </summary>
        private string old_lang = "";
        //ファイルマップ.xml
        LocaleFileMap FileMap;
        private string Locale
        {
            set
            {
                // Writes lang as given, without the mapping CurrentLanguage applies.
                lang = value;
            }
            // Reverse lookup from the stored file name to a culture name, falling back to "en". If
            // two cultures share one file, the first in map order is returned.
            get
            {
                string culture = "en";
                //Fileマップファイルから該当カルチャのファイル名に変換

                culture = FileMap.Culture.Where(row => row.FileName == lang).Select(row => row.Culturename).FirstOrDefault();
                if (string.IsNullOrWhiteSpace(culture))
                {
                    culture = "en";
                }
                return culture;
            }
        }

        public Culture[] GetlocalList
        {
            get
            {
                return FileMap.Culture.Where(row => row.IsUseList).ToArray<Culture>();
            }
        }

        public int GetShlinkRate
        {
            get
            {
                // In the one-column mode only the single value read from the last loaded file
                // exists.
                if (_settingModel.IsAllCulture)
                {
                    return ShlinkRate[0];
                }
                else
                {
                    // Column 0 is the key, so a language column's ordinal minus one indexes the
                    // per-file arrays. With columns key, English, Japanese, Japanese maps to index
                    // 1.
                    int colmunorder = table.Columns[CurrentLanguage].Ordinal - 1;
                    return ShlinkRate[colmunorder];
                }
            }
        }
        public string GetFontName
        {
            get
            {
                if (_settingModel.IsAllCulture)
                {
                    return FontName[0];
                }
                else
                {
                    int colmunorder = table.Columns[CurrentLanguage].Ordinal - 1;
                    return FontName[colmunorder];
                }
            }
        }
        /// <summary>
        /// Massageテーブル
        /// </summary>
        public int ContentsOfTable
        {
            get
            {
                // Counts the rows of the language or languages currently loaded.
                return table.Rows.Count;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="messageSetting"></param>
        public Message(MessageSetting messageSetting)
        {
            // A null setting is replaced with defaults, so _settingModel is set from here until
            // Dispose.
            if (messageSetting == null) messageSetting = new MessageSetting();
            _settingModel = messageSetting;
            FileMap = new LocaleFileMap();
            // The map must be loaded before CurrentLanguage is set and the table is built, since
            // both read it.
            FileMap = XmlReadWriteControl.LoadFromXML(_settingModel.MessageTracelateDirPath + @"\" + "LocalFileMap.xml", FileMap);
            // Starts in the language that the setting names, in both modes.
            CurrentLanguage = _settingModel.Locale;


            CreateMessageDataTabel();
        }

        ~Message()
        {
            Dispose();
        }
        public void Dispose()
        {
            if (table != null)
                table.Dispose();
            // Trancrat and the property getters read _settingModel, so the object cannot be used
            // after this.
            if (_settingModel != null)
                _settingModel = null;

        }

        public string Trancrat(string massage)
        {

            // Translates into the current language by mapping its file name back to a culture name
            // and passing that on.
            return Trancrat(this.Locale, massage);
        }
        public string Trancrat(string strlocal, string massage)
        {
            if (_settingModel.IsAllCulture)
            {
                // Reads the file only when local's file differs from the one loaded last.
                LoadmassageTable(strlocal);
            }

            // The key itself is returned when the table is empty or no row matches, or when the
            // matching row has no text in the asked language.
            string retString = massage;
            if (table.Rows.Count > 0)
            {
                // Single quotes in the key are doubled for the filter syntax, so it's becomes key
                // = 'it''s'. A null key is searched as empty.
                System.Data.DataRow[] rows = this.table.Select(@"key = '" + (retString ?? string.Empty).Replace("'", "''") + "'");
                if (rows.Length > 0)
                {
                    if (_settingModel.IsAllCulture)
                    {
                        // Column 1 is "conv", the only text column in this mode.
                        retString = rows[0][1].ToString();
                    }
                    else
                    {
                        // The column is local's file, which becomes the stored language as in
                        // single-language mode.
                        CurrentLanguage = strlocal;
                        // A file that lacks this key leaves the cell DBNull, which "as string"
                        // turns into null, so the key is returned instead.
                        retString = rows[0][CurrentLanguage] as string ?? retString;
                    }
                }
            }
            return retString;
        }


        /// <summary>
        /// Massageテーブルアップデート
        /// </summary>
        private void CreateMessageDataTabel()
        {

            try
            {
                // Rebuilds the table. Column 0 is always the string key column and is set as the
                // primary key, so a duplicate key cannot be added.
                table = new System.Data.DataTable("language");

                //主キー
                System.Data.DataColumn col = new System.Data.DataColumn();
                col.DataType = System.Type.GetType("System.String");
                col.ColumnName = "key";
                table.Columns.Add(col);
                System.Data.DataColumn[] primarycol = new System.Data.DataColumn[1];
                primarycol[0] = col;
                if (_settingModel.IsAllCulture)
                {
                    col = new System.Data.DataColumn();
                    col.DataType = System.Type.GetType("System.String");
                    col.ColumnName = "conv";
                    table.Columns.Add(col);
                    // No text is read here; the first Trancrat call loads a language.
                    table.PrimaryKey = primarycol;
                }
                else
                {
                   // Several cultures can share one file, so a column is made for each distinct
                   // file name, in first-seen map order.
                   List<string> FileList = FileMap.Culture.GroupBy(x => x.FileName).Select(x => x.Key).ToList();

                    foreach (string s in FileList)
                    {
                        col = new System.Data.DataColumn();
                        col.DataType = System.Type.GetType("System.String");
                        col.ColumnName = s;
                        table.Columns.Add(col);
                        table.PrimaryKey = primarycol;
                    }

                    // Every column must exist before loading, since rows are filled by column
                    // name.
                    LoadmassageTable();
                }
            }
            catch {
                throw;
            }
        }


        private void LoadmassageTable()
        {

            //重複したファイルだけを抽出、リスト化
            string[] FileList = FileMap.Culture.GroupBy(x => x.FileName).Select(x => x.Key).ToArray();
            // The arrays are indexed like the columns after the key, one slot per distinct file. A
            // slot stays null or 0 for a file without FontName or ShlinkRate lines.
            FontName = new string[FileList.Length];
            ShlinkRate = new int[FileList.Length];
            this.table.Clear();
            foreach (string s in FileList)
            {
                string line;


                // Every mapped file must exist: FileMode.Open throws FileNotFoundException, which
                // ends construction.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(this.SettingModel.MessageTracelateDirPath + "\\" + s + Extension, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (StreamReader reader = new System.IO.StreamReader(fileStream))
                    {
                        int colmunorder = table.Columns[s].Ordinal;

                        while ((line = reader.ReadLine()) != null)
                        {
                            System.Data.DataRow row;
                            if (line.StartsWith("FontName"))
                            {
                                // Splitting on every '=' keeps only the text between the first and
                                // second one, so "FontName=A=B" stores "A".
                                string[] array = line.Split('=');
                                if (array.Length > 1)
                                {
                                    FontName[colmunorder - 1] = array[1];
                                }
                            }
                            if (line.StartsWith("ShlinkRate"))
                            {
                                string[] array = line.Split('=');

                                if (array.Length > 1)
                                {
                                    // Convert.ToInt16 throws on non-numeric text or on values
                                    // outside -32768 to 32767, and nothing here catches it.
                                    ShlinkRate[colmunorder - 1] = System.Convert.ToInt16(array[1]);
                                }
                            }
                            // Only lines whose first character is '<' are entries. "<k_ok>= OK"
                            // gives key k_ok and text "OK".
                            if (line.Trim().Length > 0 && (line.Substring(0, 1) != "[" && line.Substring(0, 1) == "<"))
                            {
                                string[] array = line.Split('=');

                                if (array.Length > 1)
                                {
                                    try
                                    {
                                        // An existing row made by an earlier file or line is
                                        // reused. Each file fills its own column of the same row,
                                        // and a key repeated in one file keeps its last text.
                                        row = this.table.Select(@"key = '" + array[0].TrimStart('<').TrimEnd('>').Replace("'", "''") + "'").SingleOrDefault();

                                        if (row == null)
                                        {
                                            row = table.NewRow();
                                            row["key"] = array[0].TrimStart('<').TrimEnd('>');
                                            this.table.Rows.Add(row);
                                        }

                                        row[s] = array[1].TrimStart();
                                    }
                                    catch
                                    {
                                        // A failure on one entry shows a message box, and reading
                                        // goes on with the next line.
                                        MessageBox.Show("\"" + array[0].TrimStart() + "\" - rejected");
                                    }
                                }
                            }
                        }
                        reader.Close();
                    }
                    fileStream.Close();
                }
            }
        }
        private void LoadmassageTable(string setlocal)
        {
            // Stores local's file name first, even if that file turns out to be missing below.
            CurrentLanguage = setlocal;
            // old_lang is updated only after a file has been read in full. A missing file leaves
            // the previous language's rows in place and is tried again on the next call.
            if (!CurrentLanguage.Equals(old_lang))
            {
                if (System.IO.File.Exists(GetFilepath))
                {
                    string line;

                    using (System.IO.FileStream fileStream = new System.IO.FileStream(GetFilepath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        using (StreamReader reader = new System.IO.StreamReader(fileStream))
                        {
                            table.Clear();
                            while ((line = reader.ReadLine()) != null)
                            {
                                System.Data.DataRow row;
                                if (line.StartsWith("FontName"))
                                {
                                    string[] array = line.Split('=');
                                    if (array.Length > 1)
                                    {
                                        // A file without FontName or ShlinkRate lines keeps the
                                        // values from the file read before it.
                                        FontName = new string[] { array[1] };
                                    }
                                }
                                if (line.StartsWith("ShlinkRate"))
                                {
                                    string[] array = line.Split('=');

                                    if (array.Length > 1)
                                    {
                                        ShlinkRate = new int[] { System.Convert.ToInt16(array[1]) };
                                    }
                                }
                                if (line.Trim().Length > 0 && (line.Substring(0, 1) != "[" && line.Substring(0, 1) == "<"))
                                {
                                    string[] array = line.Split('=');

                                    if (array.Length > 1)
                                    {
                                        try
                                        {
                                            // Rows are always new here, so a key repeated in one
                                            // file breaks the primary key: the later line is
                                            // rejected with a message box and the first text is
                                            // kept.
                                            row = table.NewRow();
                                            row[0] = array[0].TrimStart('<').TrimEnd('>');
                                            row[1] = array[1].TrimStart();
                                            this.table.Rows.Add(row);
                                        }
                                        catch
                                        {
                                            MessageBox.Show("\"" + array[0].TrimStart() + "\" - rejected");
                                        }
                                    }
                                }
                            }
                            old_lang = CurrentLanguage;
                            reader.Close();
                        }
                        fileStream.Close();
                    }
                }
            }
        }
    }
}
