/*
 * Wraps file and directory operations so that each one first classifies a path as file, directory,
 * missing or refused. When a user ID and password were supplied, a path that is not locally
 * visible gets one connection attempt through WNetAddConnection2 from mpr.dll before it counts as
 * missing. GetPathType is the shared entry point: Exist, Copy, Move, Delete, CreateDirectory,
 * GetFiles and GetDirectories all go through it, so any of them can open a network connection. The
 * credentials are fixed at construction. Copy and Move report failure as false, and GetFiles and
 * GetDirectories return null for a path that does not resolve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace unitCmnMessageLoggerCsharp.Util
{
    /// <summary>
    /// Pairs a native error code with its name; NetworkResourceConnection uses it to build the
    /// exception message.
    /// </summary>
    public class NetworkResourceAccessErr
    {
        public int ErrCode;
        public string ErrMessage;
    }

    public class FileDirectryControl
    {
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string lpName
                                                      , int dwFlags
                                                      , bool fForce);
        /// <summary>
        /// Connects to a remote path with the stored credentials; a return of 0 means success and
        /// any other value is an error code.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int
          WNetAddConnection2(ref NETRESOURCE lpNetResource
                           , string lpPassword
                           , string lpUsername
                           , int dwFlags);
        /// <summary>
        /// Mirrors the native resource structure field by field, so the field order and the LPWStr
        /// marshaling must stay as they are for the native call to read it.
        /// </summary>
        internal struct NETRESOURCE
        {
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpLocalName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpRemoteName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpComment;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpProvider;
        }

        /// <summary>
        /// 参照先 http://msdn.microsoft.com/ja-jp/library/windows/desktop/aa385231.aspx
        /// </summary>
        private readonly List<NetworkResourceAccessErr> ErrCodeList = new List<NetworkResourceAccessErr>()
        {
             new NetworkResourceAccessErr() {ErrCode = 5 , ErrMessage =" ERROR_ACCESS_DENIED" }
            ,new NetworkResourceAccessErr() {ErrCode = 85 , ErrMessage =" ERROR_ALREADY_ASSIGNED" }
            ,new NetworkResourceAccessErr() {ErrCode = 66 , ErrMessage =" ERROR_BAD_DEV_TYPE" }
            ,new NetworkResourceAccessErr() {ErrCode = 1200 , ErrMessage =" ERROR_BAD_DEVICE" }
            ,new NetworkResourceAccessErr() {ErrCode = 67 , ErrMessage =" ERROR_BAD_NET_NAME" }
            ,new NetworkResourceAccessErr() {ErrCode = 1206 , ErrMessage =" ERROR_BAD_PROFILE" }
            ,new NetworkResourceAccessErr() {ErrCode = 1204 , ErrMessage =" ERROR_BAD_PROVIDER" }
            ,new NetworkResourceAccessErr() {ErrCode = 170 , ErrMessage =" ERROR_BUSY" }
            ,new NetworkResourceAccessErr() {ErrCode = 1223 , ErrMessage =" ERROR_CANCELLED" }
            ,new NetworkResourceAccessErr() {ErrCode = 1205 , ErrMessage =" ERROR_CANNOT_OPEN_PROFILE" }
            ,new NetworkResourceAccessErr() {ErrCode = 1202 , ErrMessage =" ERROR_DEVICE_ALREADY_REMEMBERED" }
            ,new NetworkResourceAccessErr() {ErrCode = 1208 , ErrMessage =" ERROR_EXTENDED_ERROR" }
            ,new NetworkResourceAccessErr() {ErrCode = 86 , ErrMessage =" ERROR_INVALID_PASSWORD" }
            ,new NetworkResourceAccessErr() {ErrCode = 1203 , ErrMessage =" ERROR_NO_NET_OR_BAD_PATH" }
            ,new NetworkResourceAccessErr() {ErrCode = 1222 , ErrMessage =" ERROR_NO_NETWORK" }
        };


        /// <summary>
        /// Result of GetPathType. AccessDinend is produced only when credentials are set and the
        /// connection attempt fails; a missing path without credentials yields NotFound.
        /// </summary>
        public enum FilePathType
        {
            NotFound = 0,
            AccessDinend,
            File,
            Directory,
        }

        private string _UserID;
        private string _Password;


        /// <summary>
        /// Both values must be non-blank for GetPathType to try a network connection; otherwise the
        /// instance behaves like one made with the parameterless constructor.
        /// </summary>
        public FileDirectryControl(string UserID, string Password)
        {
            this._Password = Password;
            this._UserID = UserID;
        }

        public FileDirectryControl()
        {
        }
        /// <summary>
        /// Local existence is checked first, so a path that is already reachable never triggers a
        /// connection. Only when both checks fail and credentials exist does it connect and check
        /// again. For example, with credentials set, a share path not yet visible connects and then
        /// returns File or Directory; a connection error returns AccessDinend; a successful
        /// connection with nothing at the path falls through to NotFound. Null, empty or whitespace
        /// paths return NotFound.
        /// </summary>
        public FilePathType GetPathType(string Path)
        {
            if(!string.IsNullOrWhiteSpace(Path))
            {
                if (File.Exists(Path))
                {
                    return FilePathType.File;
                }
                else if (Directory.Exists(Path))
                {
                    return FilePathType.Directory;
                }
                else if(!string.IsNullOrWhiteSpace(this._Password) && !string.IsNullOrWhiteSpace(this._UserID ))
                {
                    if (!this.NetworkResourceConnection(Path))
                    {
                        return FilePathType.AccessDinend;
                    }

                    if (File.Exists(Path))
                    {
                        return FilePathType.File;
                    }
                    else if (Directory.Exists(Path))
                    {
                        return FilePathType.Directory;
                    }

                }

            }
            
            return FilePathType.NotFound;
        }
        
        public bool  Exist(string Path)
        {
            FilePathType p = this.GetPathType(Path);
            // True only for File or Directory.
            return p!= FilePathType.NotFound && p != FilePathType.AccessDinend;
        }

        /// <summary>
        /// Returns false instead of throwing on any failure. The destination is resolved before the
        /// source so a share refusal on either side stops the copy. A destination that does not exist
        /// yet counts as refused only when its folder cannot be reached either.
        /// </summary>
        public bool Copy(string Src_Path, string Dst_Path, bool overwrite)
        {
            bool re = false;
            FilePathType DstPathType = this.GetPathType(Dst_Path);
            try
            {
                // A refused destination is still accepted when its parent folder resolves, which
                // allows a new file name inside a reachable share folder.
                re = this.Exist(Src_Path) && (DstPathType != FilePathType.AccessDinend || this.Exist(Path.GetDirectoryName(Dst_Path)));

                if(re)
                {
                    // The source is classified again here, and that may repeat the network
                    // connection attempt.
                    if (this.GetPathType(Src_Path) == FilePathType.File)
                    {
                        if(DstPathType == FilePathType.Directory)
                        {
                            // A file copied into an existing directory keeps its own name, so
                            // C:\a\x.txt copied to D:\out becomes D:\out\x.txt.
                            Dst_Path = Path.Combine(Dst_Path, Path.GetFileName(Src_Path));
                        }
                        // An existing target with overwrite false makes File.Copy throw, and the
                        // catch below turns that into false.
                        File.Copy(Src_Path, Dst_Path, overwrite);
                    }
                    else if (this.GetPathType(Src_Path) == FilePathType.Directory)
                    {
                        // If CopyDirectory throws partway through, the files copied so far remain;
                        // the catch only changes the return value.
                        this.CopyDirectory(Src_Path, Dst_Path, overwrite);
                    }


                }

            }
            catch (Exception)
            {
                re = false;
            }


            return re;
        }

        /// <summary>
        /// Uses the same existence and destination rules as Copy but has no overwrite option, so an
        /// existing target makes File.Move or Directory.Move throw, which becomes false.
        /// </summary>
        public bool Move(string Src_Path, string Dst_Path)
        {
            bool re = false;
            FilePathType DstPathType = this.GetPathType(Dst_Path);
            try
            {
                re = this.Exist(Src_Path) && (DstPathType != FilePathType.AccessDinend || this.Exist(Path.GetDirectoryName(Dst_Path)));

                if (re)
                {
                    if (this.GetPathType(Src_Path) == FilePathType.File)
                    {
                        if (DstPathType == FilePathType.Directory)
                        {
                            Dst_Path = Path.Combine(Dst_Path, Path.GetFileName(Src_Path));
                        }
                        File.Move(Src_Path, Dst_Path);
                    }
                    else
                    {
                        // Any source that is not a file is moved as a directory, and unlike the
                        // file branch the destination is not combined with the source name.
                        Directory.Move(Src_Path, Dst_Path);
                    }
                }

            }
            catch (Exception)
            {
                re = false;
            }


            return re;
        }

        /// <summary>
        /// Removes a file or a whole directory tree, then reports success only if the path no
        /// longer resolves. A path that does not resolve returns false without deleting anything,
        /// and exceptions from the deletion reach the caller.
        /// </summary>
        public bool Delete(string Path)
        {
            bool re = false;

            
            if (this.Exist(Path))
            {
                this.DeleteDirectory(Path);

                 re= !this.Exist(Path);

            }
 


            return re;
        }

        /// <summary>
        /// Returns true only when the native call returns 0. A nonzero code is looked up in
        /// ErrCodeList for its name, wrapped in an exception and caught at once, so callers only
        /// ever see false; codes missing from the table get "unknown err".
        /// </summary>
        private bool NetworkResourceConnection(string Path)
        {
      
            // The remote name is the path being tested, and no local device name is given.
            NETRESOURCE NetworkResource = new NETRESOURCE()
            {
                dwScope = 0x00000000,
                dwType = 0x00000001,
                dwDisplayType = 0x00000000,
                dwUsage = 0x00000000,
                lpLocalName = "",
                lpRemoteName = Path,
                lpProvider = ""
            };
            int ret = 0;
            
            try
            {
                   ret = WNetAddConnection2(ref NetworkResource
                                               , this._Password
                                               , this._UserID
                                               , 0x00000000);
                if (ret != 0)
                {
                    string strErr = "unknown err";
                    // ネットワークアクセスエラーの場合
                    var errtmp = this.ErrCodeList.FirstOrDefault(x => x.ErrCode == ret);
                    if(errtmp!= null)
                    {
                        strErr = errtmp.ErrMessage;
                    }

                    throw new Exception(strErr);
                }


            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Recursively mirrors Src_Path into Dst_Path. It creates the destination and copies the
        /// source folder's attributes only when the destination is new, copies the files directly
        /// inside the folder, then recurses into each subfolder. Existing target files are replaced
        /// only when overwrite is true; otherwise File.Copy throws.
        /// </summary>
        private void CopyDirectory(string Src_Path, string Dst_Path, bool overwrite)
        {
            if (!Directory.Exists(Dst_Path))
            {
                Directory.CreateDirectory(Dst_Path);
                File.SetAttributes(Dst_Path, File.GetAttributes(Src_Path));
            }
            // Ensures a trailing separator so names can be joined by plain concatenation, so
            // D:\out becomes D:\out\ and x.txt gives D:\out\x.txt.
            if (Dst_Path[Dst_Path.Length - 1] != Path.DirectorySeparatorChar)
            {
                Dst_Path = Dst_Path + Path.DirectorySeparatorChar;
            }
            string[] files = Directory.GetFiles(Src_Path);
            foreach (string file in files)
            {
                File.Copy(file, Dst_Path + Path.GetFileName(file), overwrite);
            }
            string[] dirs = Directory.GetDirectories(Src_Path);
            foreach (string dir in dirs)
            {
                CopyDirectory(dir, Dst_Path + Path.GetFileName(dir), overwrite);
            }
        }

        /// <summary>
        /// Read-only flags are cleared before the recursive delete because DirectoryInfo.Delete
        /// fails on read-only entries. After deleting, the parent folder is also removed when it
        /// holds no files and no subfolders, so deleting the last item in a folder removes that
        /// folder too, one level only.
        /// </summary>
        private void DeleteDirectory(string path)
        {

            if (Directory.Exists(path))
            {
                DirectoryInfo pathInfo = new DirectoryInfo(path);
                this.RemoveReadonlyAttribute(pathInfo);

                pathInfo.Delete(true);
            }
            if (File.Exists(path))
            {
                FileInfo fi = new FileInfo(path);
                fi.Delete();
            }
            //空フォルダが残らないようにする
            DirectoryInfo parentDir = new DirectoryInfo(Path.GetDirectoryName(path));
            if (parentDir.Exists)
            {
                FileInfo[] filistemp = parentDir.GetFiles();
                if(filistemp != null  && filistemp.Length == 0 && parentDir.GetDirectories().Length == 0)
                {
                    parentDir.Delete();
                }
             
            }
        }

        /// <summary>
        /// Walks the tree depth-first and resets any read-only folder or file to Normal; this drops
        /// the other attributes of those entries as well, because Normal replaces the whole
        /// attribute set.
        /// </summary>
        public void RemoveReadonlyAttribute(DirectoryInfo dirInfo)
        {
            //基のフォルダの属性をチェック
            if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                dirInfo.Attributes = FileAttributes.Normal;

            //ファイルの属性をチェック
            FileInfo[] fileInfos = dirInfo.GetFiles();
            foreach (FileInfo fileInfo in fileInfos)
            {
                if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    fileInfo.Attributes = FileAttributes.Normal;
            }

            //サブフォルダの属性をチェック（再帰を使用）
            DirectoryInfo[] dirInfos = dirInfo.GetDirectories();
            foreach (DirectoryInfo dInfo in dirInfos)
            {
                RemoveReadonlyAttribute(dInfo);
            }
        }

        /// <summary>
        /// Does nothing if the path already resolves as a file or directory; with credentials, that
        /// check may open a network connection first.
        /// </summary>
        public void CreateDirectory(string Path)
        {
            if(!this.Exist(Path))
            {
                Directory.CreateDirectory(Path);
            }
        }

        /// <summary>
        /// Returns the paths of the files directly inside the directory, or null when the path does
        /// not resolve.
        /// </summary>
        public string[] GetFiles(string Path)
        {
            if(this.Exist(Path))
            {
                return Directory.GetFiles(Path);
            }
            return null;

        }

        /// <summary>
        /// Returns the paths of the immediate subdirectories, or null when the path does not
        /// resolve.
        /// </summary>
        public string[] GetDirectories(string Path)
        {
            if (this.Exist(Path))
            {
                return Directory.GetDirectories(Path);
            }
            return null;

        }


    }
}
