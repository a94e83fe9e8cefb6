using System.Text;

public static class FastHash
{
	// 64-bit FNV-1a over the UTF-8 bytes, as 16 hex digits: the same key always gives the same name.
	public static string GenerateFastUniqueHash(string text)
	{
		ulong hash = 14695981039346656037UL;
		byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		for (int i = 0; i < bytes.Length; i++)
		{
			hash ^= bytes[i];
			hash *= 1099511628211UL;
		}
		return hash.ToString("x16");
	}
}
