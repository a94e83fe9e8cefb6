/*
 * One captured log entry: its text, its stack trace and its log type.
 */
using UnityEngine;

public class ConsoleMessage
{
	public string message;
	public string stackTrace;
	public LogType type;
}
