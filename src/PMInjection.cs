/// <summary>
/// Exposes ready and push-registration entry points whose bodies are all empty.
/// </summary>
public class PMInjection
{
	private static void _PMIsReady()
	{
	}

	private static void _RegisterPush()
	{
	}

	public static void PMIsReady()
	{
	}


	public static void RegisterPush()
	{
	}

}
