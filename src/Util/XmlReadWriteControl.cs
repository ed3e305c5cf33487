/*
 * Saves and loads objects of any type T as XML files with XmlSerializer and swallows errors in
 * both directions. Saving writes a temporary sibling file and moves it into place, while loading
 * falls back to a caller-supplied object when the file is missing or cannot be read.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace unitCmnMessageLoggerCsharp.Util
{
    public static class XmlReadWriteControl
    {
        /// <summary>
        /// Creates the folder if needed and replaces any existing file once the new one has been
        /// written in full beside it (file + ".tmp"). Serialization errors are
        /// swallowed and the input object is returned unchanged, so success cannot be seen from the
        /// result.
        /// </summary>
        public static T SaveAsXML<T>(string file , T SaveObject)
        {
            Stream s = null;

            // An empty name returns default(T) rather than the input; a null name passes this
            // check and throws from Path.GetFullPath.
            if(file == "")
            {
                return default(T);
            }

            DirectoryInfo DirInfo = new DirectoryInfo( Path.GetDirectoryName(Path.GetFullPath(file)));
            FileInfo FileInfo = new FileInfo(file);
            string tmpFile = file + ".tmp";

            // 保存フォルダの存在確認
            if (!DirInfo.Exists)
            {
                // 無い場合は作成
                DirInfo.Create();

            }

            //シリアライズに失敗した場合
            try
            {
                s = new FileStream(tmpFile, FileMode.Create);

                //不要な名前空間を削除する
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Registering an empty prefix and namespace suppresses the default xsi and xsd
                // declarations on the root element.
                ns.Add(string.Empty, string.Empty);


                XmlSerializer x = new XmlSerializer(typeof(T));
                x.Serialize(s, SaveObject , ns);
                // The stream is closed before the move because a file that is still open cannot be
                // moved.
                s.Close();
                s.Dispose();
                s = null;

                // Deleting first is needed because File.Move does not overwrite an existing
                // target.
                if (FileInfo.Exists)
                {
                    FileInfo.Delete();
                }
                File.Move(tmpFile, file);

            }
            catch(Exception)
            {
                //シリアライズ失敗
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                    s.Dispose();
                    s = null;
                }
                // Also runs after a successful save, when the temporary name no longer exists and
                // the call does nothing.
                File.Delete(tmpFile);
            }
            return SaveObject;
        }

        /// <summary>
        /// Returns the deserialized object, or LoadObject when the file is missing or
        /// deserialization throws; an empty name returns default(T).
        /// </summary>
        public static T LoadFromXML<T>(string file, T LoadObject)
        {
            Stream s = null;

            if (file == "")
            {
                return default(T);
            }


            try
            {
                if (File.Exists(file))
                {

                    s = new FileStream(file, FileMode.Open, FileAccess.Read);

                    XmlSerializer x = new XmlSerializer(typeof(T));
                    T re = (T)x.Deserialize(s);
                    s.Close();
                    s.Dispose();

                    return re;

                }
                else
                {
                    return LoadObject;
                }




            }
            catch (Exception)
            {
                return LoadObject;
            }
            finally
            {
                if(s != null)
                {
                    s.Close();
                    s.Dispose();
                    s = null;
                }
            
            }



        }


    }
}
