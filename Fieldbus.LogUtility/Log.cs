/*
 * Exposes one shared NLog logger, created on first use after reapplying configuration to existing
 * loggers.
 */
using NLog;

namespace Fieldbus.LogUtility
{
    public static class Log
    {
        public static Logger Instance { get; private set; }

        static Log()
        {
            NLog.LogManager.ReconfigExistingLoggers();
            // Named after this class, so all callers log under one name.
            Instance = NLog.LogManager.GetCurrentClassLogger();
        }
    }
}
