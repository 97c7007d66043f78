/*
 * Thin logging wrappers that pass messages to UnityEngine.Debug.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace GARVONO
{
	public class JALMEVIOLog : MonoBehaviour
	{
		#region DllImport
        [DllImport("__Internal")]
        private static extern void MBXNSLog(string message);

		#endregion

        /// <summary>
        /// Unless JALMEVIO_LOG is defined, calls to these methods are dropped at compile time along
        /// with their argument expressions, so the arguments must not carry side effects.
        /// </summary>
        [Conditional("JALMEVIO_LOG")]
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        [Conditional("JALMEVIO_LOG")]
        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        [Conditional("JALMEVIO_LOG")]
        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }
	}
}
