/*
 * Static logging helpers. Warning and stack-trace output depends on the static DEBUG flag, which
 * starts false, so none of it reaches the Unity console until some code sets the flag true.
 */
using UnityEngine;
using System.Diagnostics;

namespace PM.Utils {
	public class PMLogger : MonoBehaviour {
		public static PMLogLevel LogLevel = PMLogLevel.NORMAL;
		public static bool DEBUG = false;

		private const string logInfoString 	= "LOG INFO : ";
		private const string logWarnString	= "LOG WARN : ";
		private const string colonString 	= " : ";

		public static void Log(string message) {
		}

		public static void Log(string message, PMLogLevel logLevel) 
		{
		}

		public static void Log(string message, Object scriptObject) {
		}
		
		public static void Log(string message, PMLogLevel logLevel, Object scriptObject) {
		}
		
		public static void LogWarning(string message) {
			if (DEBUG) {
				UnityEngine.Debug.LogWarning (string.Concat (logWarnString, message));
			}
		}
		
		/// <summary>
		/// With an object, its runtime type name goes between the prefix and the message, for
		/// example "LOG WARN : PMRTA : text"; a null object falls back to the plain format.
		/// </summary>
		public static void LogWarning(string message, Object scriptObject) {
			if (DEBUG) {
				if (scriptObject != null) {
					UnityEngine.Debug.LogWarning(string.Concat (logWarnString, scriptObject.GetType(), colonString, message));
				} else {
					UnityEngine.Debug.LogWarning (string.Concat (logWarnString, message));
				}
			}
		}

		public static void LogStackTrace(string message) {
			if (!DEBUG) {
				return;
			}

			UnityEngine.Debug.Log("-----------START STACK TRACE :: " + message + "--------------");
			// UnityEngine.Debug is written in full because System.Diagnostics, imported for
			// StackTrace, has its own Debug class; the captured trace starts with LogStackTrace
			// itself.
			UnityEngine.Debug.Log( "stack trace to string=" + new StackTrace().ToString() );

			UnityEngine.Debug.Log("-----------END STACK TRACE-------------------------------------------");
		}
	}
}
