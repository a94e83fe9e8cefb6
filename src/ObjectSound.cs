using UnityEngine;

/// <summary>
/// A sound effect that belongs to an object; Play plays it through the AudioManager (menu sounds
/// play also while the game is paused).
/// </summary>
public class ObjectSound : MonoBehaviour
{
	public Sound sound = Sound.Button;
	public bool ignorePause = true;

	public void Play()
	{
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play(sound, ignorePause);
		}
	}
}
