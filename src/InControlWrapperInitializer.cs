using System.Collections;


/// <summary>
/// This class Initialized the InControlWrapper
/// </summary>
public class InControlWrapperInitializer
{
	private IEnumerator initializationCoroutine;
	private static InControlWrapperInitializer instance;

	/// <summary>
	/// Initializes once.
	/// </summary>
	public static void Init()
	{
		// Only the first call creates the instance, and later calls leave it unchanged.
		if (InControlWrapperInitializer.instance == null)
		{
			InControlWrapperInitializer.instance = new InControlWrapperInitializer();

		}

	}
}
