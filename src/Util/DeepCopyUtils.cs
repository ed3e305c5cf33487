/*
 * Deep-copies an object by serializing it with BinaryFormatter into an in-memory stream and
 * deserializing the bytes, which gives an independent object graph. The extension method returns
 * object, and the generic helper returns T.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace unitCmnMessageLoggerCsharp.Util
{
    /// <summary>
    /// オブジェクトのディープコピーを作成する
    /// 拡張メソッドで作成されているので
    /// 
    /// public void ExecCopy(Class01 c1)
    /// {
    ///     this.Class01 = c1.DeepCopy() as Class01;
    /// }
    /// 
    /// のように使用する
    /// </summary>
    public static class DeepCopyUtils
    {
        public static object DeepCopy(this object target)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            try
            {
                formatter.Serialize(stream, target);
                // Rewinds so that deserialization reads the bytes just written; otherwise
                // Deserialize would start at the end of the stream.
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
            finally { stream.Close(); }
        }
    }

    public static class DeepCopyHelper
    {
        public static T DeepCopy<T>(T target)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();

            // A null target returns default(T) before any serialization is attempted.
            if (target == null)
            {
                return default(T);
            }

            try
            {
                formatter.Serialize(stream, target);
                stream.Position = 0;
                return (T) formatter.Deserialize(stream);
            }
            finally { stream.Close(); }
        }
    }
}
