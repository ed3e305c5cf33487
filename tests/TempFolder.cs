using System;
using System.IO;
using unitCmnMessageLoggerCsharp.Util;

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
            new FileDirectryControl().RemoveReadonlyAttribute(new DirectoryInfo(dir));
            Directory.Delete(dir, true);
        }
    }
}
