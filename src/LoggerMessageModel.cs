/*
 * Pairs the log writer with an optional translator and ties their lifetimes together: both are
 * created from settings and both are disposed by Dispose or by the finalizer.
 */
using ZenravikCmnLogNet;
using unitCmnMessageLoggerCsharp.messageTranslation;

namespace unitCmnMessageLoggerCsharp
{
    public class LoggerMessageModel
    {
        private Message tranceMessage;
        private unitCmnLogOut Log;
        public Message TranceMessage
        {
            get
            {
                return tranceMessage;
            }
            set
            {
                tranceMessage = value;
            }
        }
        public unitCmnLogOut Logger
        {
            get
            {
                return Log;
            }
            set
            {
                Log = value;
            }
        }
        public LoggerMessageModel(loggerSetting loggerSetting,MessageSetting TrancerateSetting)
        {
            if(Log==null)
              Log = new unitCmnLogOut();
            // Without translation settings TranceMessage stays null, which LoggerMessage reads as
            // translation off. The translator is built before the writer is configured, so an
            // exception there leaves the writer unconfigured.
            if(TrancerateSetting!=null)
            TranceMessage = new Message(TrancerateSetting);
            Log.initLotSetting(loggerSetting);
        }

        ~LoggerMessageModel()
        {
            Dispose();
        }
        public void Dispose()
        {
            if (TranceMessage!=null)
                tranceMessage.Dispose();
            if (Log != null)
                Log.Dispose();
        }
    }
}
