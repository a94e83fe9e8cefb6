using System.IO;
using UnityEngine;

namespace DataManagement
{
	/// <summary>
	/// Paths and folders under the app's persistent data folder.
	/// </summary>
	public static class IOUtils
	{
		/// <summary>
		/// The persistent data folder, ending with '/' so relative paths can be appended.
		/// </summary>
		public static string DataPath
		{
			get { return Application.persistentDataPath + "/"; }
		}

		public static void CreateDirectory(string directory)
		{
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
		}

		public static void CreateDirectoryInDataPath(string relativeDirectory)
		{
			CreateDirectory(DataPath + relativeDirectory);
		}
	}
}
