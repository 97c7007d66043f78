/*
 * Exposes a static LogToBuffer switch, which DRDataManager turns on during threaded
 * initialization, plus logging methods that take any object as the message.
 */
namespace DRData
{
    using UnityEngine;


    public class DRDataDebug
    {
        private const string _debugFilename     = "DataDebug.txt";
        private const string _datetimeFormat    = "yy/MM/dd HH:mm:ss.fff";

        public static bool LogToBuffer { get; set; }

        public static void LogError(object message)
        {
        }

        public static void LogWarning(object message)
        {
        }

        public static void Log(object message)
        {
        }
    }
}
