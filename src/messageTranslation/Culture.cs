/*
 * Plain data record for one culture: its ID, names, file name and a flag.
 */
namespace unitCmnMessageLoggerCsharp.messageTranslation
{
    public class Culture
    {
        public short ID;
        public bool IsUseList;
        public string Culturename;
        public string FileName;
        public string DisplayName;
    }
}
