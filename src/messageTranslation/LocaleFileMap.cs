using System.Collections.Generic;

namespace unitCmnMessageLoggerCsharp.messageTranslation
{
    /// <summary>
    /// Contents of LocalFileMap.xml: the language file that serves each culture name.
    /// </summary>
    public class LocaleFileMap
    {
        public List<Culture> Culture = new List<Culture>();
    }
}
