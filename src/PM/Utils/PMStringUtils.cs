namespace PM.Utils {
	public static class PMStringUtils {
		// Links in a saved log are written as "hxxp://" so that mail and text readers do not open them.
		public static string ChangeLinkPrefixes(string text) {
			if (string.IsNullOrEmpty(text)) {
				return text;
			}
			return text.Replace("https://", "hxxps://").Replace("http://", "hxxp://");
		}
	}
}
