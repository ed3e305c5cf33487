// Replacement for ZenravikCmnLogNet's loggerSetting: only the log file's path.
namespace ZenravikCmnLogNet
{
    public class loggerSetting
    {
        public string LogFilePath { get; set; }
    }
}
