/*
 * Writes console log entries into an RTF file: a fixed header with a color table, then the subject
 * and first message in bold, then one numbered paragraph per entry colored by log type, and
 * finally the closing brace of the outer group.
 */
using PM.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PMRTFTool : MonoBehaviour
{
    // Don't change head style.
    private const string rtfHead = @"{
{\colortbl;\red255\green255\blue255;\red255\green140\blue0;\red255\green0\blue0;}

";

    private const string rtfEnd = "}";

    public static void SaveLogToRTF(string folderPath, string fileName, List<ConsoleMessage> entries, string subject, string firstMessage)
    {
        StringBuilder sbLog = new StringBuilder();
        sbLog.Append(rtfHead);
        sbLog.AppendLine("\\b " + subject + "\\b0 \\");
        sbLog.AppendLine("\\b " + firstMessage + "\\b0 \\");

        for(int i=0;i< entries.Count;i++)
        {
            ConsoleMessage e = entries[i];
            // Braces are RTF group delimiters, so they are escaped before the message joins the
            // document; each trailing backslash plus the newline from AppendLine ends a paragraph.
            string message = e.message.Replace("{", "\\{").Replace("}", "\\}");
            message = PM.Utils.PMStringUtils.ChangeLinkPrefixes(message);
            switch (e.type)
            {
                case LogType.Error:
                case LogType.Exception:
                    // \cf3 selects color-table entry 3 (255,0,0), \cf2 entry 2 (255,140,0), and
                    // \cf0 the default entry before the first semicolon.
                    sbLog.AppendLine("\\b \\cf3 [" + i +"] " + message + "\\b0 \\");
                    sbLog.AppendLine(e.stackTrace + "\\");
                    break;
                case LogType.Warning:
                    sbLog.AppendLine("\\b \\cf2 [" + i + "] " + message + "\\b0 \\");
                    break;
                default:
                    sbLog.AppendLine("\\cf0 [" + i + "] " + message + "\\");
                    break;
            }
        }

        sbLog.Append("}");
        fileName = fileName.Replace('/', '-');
        string filePath = System.IO.Path.Combine(folderPath, fileName);
        if (PMLogger.DEBUG) PMLogger.Log("PMRTFTool : SaveLogToRTF: '" + filePath + "'", PMLogLevel.LOW);

        System.IO.File.WriteAllText(filePath, sbLog.ToString());
    }
}
