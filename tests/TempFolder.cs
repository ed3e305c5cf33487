using System;
using System.IO;

namespace unitCmnMessageLoggerCsharp.Tests
{
    /// <summary>
    /// Gives each test its own new folder and deletes it afterwards.
    /// </summary>
    public abstract class TempFolder : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected TempFolder()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(dir, true);
        }
    }
}
