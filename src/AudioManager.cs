/*
 * Plays looping music and pooled sound effects through the AudioSource components on its own
 * object. Source 0 is kept for music, and the remaining sources take effects in turn. Sound volume
 * is held on AudioListener.volume, while music volume is set on source 0, which ignores the
 * listener volume. Pausing fades the listener out in real time and then pauses it. Volumes are
 * read from remote prefs in Awake, and music starts in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
	private float defaultSoundVolume = 1; 

	public float pauseFadeTime = 0.5f;

	private bool isPausing = false;
	private bool isPaused = false; 

	private bool pause = false;
	public bool Pause {
		get
		{
			return pause;
		}
		set
		{
			// isPaused is set at once, so further true assignments are ignored while a fade is
			// running.
			if (value && !isPaused && !isPausing) {  // pause
				isPaused = true;
				if (SoundVolume > 0) {   // pause with anim
					isPausing = true;
					StartCoroutine("PauseAudio");
				} else {
					pause = true;   // pause immediate
					AudioListener.pause = true;
				}					
			} else if (!value) {
				if (isPausing) {
					StopCoroutine("PauseAudio");
					isPausing = false;
				}
				AudioListener.volume = SoundVolume;
				AudioListener.pause = value;
				isPaused = false;
				pause = false;
			}
		}
	}

	/// <summary>
	/// Uses realtimeSinceStartup so the fade still runs when timeScale is 0.
	/// </summary>
	private IEnumerator PauseAudio() {
		float timer = Time.realtimeSinceStartup;
		float dt;
		while ((dt = Time.realtimeSinceStartup - timer) < pauseFadeTime) {
			// Each frame lerps from the current volume, not from the start volume, so the decay
			// compounds. With a fade time of 0.5 and dt of 0.25, this frame's volume halves.
			AudioListener.volume = Mathf.Lerp(AudioListener.volume, 0, dt / pauseFadeTime);
			yield return null;
		}

		AudioListener.pause = true;
		// Once the listener is paused, the stored sound volume is put back so that effects played
		// with ignoreListenerPause are not left silent.
		AudioListener.volume = SoundVolume;
		pause = true;
		isPausing = false;
		isPaused = true;		
	}

	public void PauseImmediate() {
		if (isPausing) {
			StopCoroutine("PauseAudio");
			isPausing = false;
		}
		pause = true;
		AudioListener.pause = true;
		AudioListener.volume = SoundVolume;
	}

	public float SoundVolume {
		get
		{
			return soundVolume;
		}
		set
		{
			// Clamps the value to 0..1, so 1.5 becomes 1, and the field stores the clamped value.
			AudioListener.volume = Mathf.Clamp01(value);
			soundVolume = AudioListener.volume;
		}
	}
			
	public float MusicVolume {
		get
		{
			return musicVolume;
		}set
		{
			musicVolume = value;
			UpdateMusicVolume();
		}
	}

	public void ChangeVolume(PrefNames pref, float value) {
		switch (pref) {
		case PrefNames.Music:
			MusicVolume = value;
			break;
		case PrefNames.Sound:
			SoundVolume = value;
			break;
		}
	}

	private Dictionary<string, AudioClip> resources;
	private Dictionary<Sound, string> resourcePaths; 

	private float soundVolume;
	private float musicVolume; 

	private string[] music;

	private AudioSource[] sources;

	private int nextSourceIndex; 

	private static AudioManager instance;
	public static AudioManager Instance
	{
		get
		{
			// Lazily finds the scene's first AudioManager. The getter returns null if none exists.
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (AudioManager)) as AudioManager;
			}
			return instance;
		}
	}

	public AudioManager() {
		resources = new Dictionary<string, AudioClip>();
        resourcePaths = new Dictionary<Sound, string> 
        {
			{ Sound.EngineStart, "Audio/Sound/Car/engine-start" },
			{ Sound.EngineStop, "Audio/Sound/Car/engine-stop" },
			{Sound.Button, "Audio/Sound/GUI/button"},
			{Sound.Vroom, "Audio/Sound/GUI/vroom"},
			{Sound.Fail, "Audio/Sound/GUI/fail"},
			{Sound.Highscore, "Audio/Sound/GUI/highscore"},
			{Sound.Lowscore, "Audio/Sound/GUI/score"},
			{Sound.Star1, "Audio/Sound/GUI/star1"},
			{Sound.Star2, "Audio/Sound/GUI/star2"},
			{Sound.Star3, "Audio/Sound/GUI/star3"},
			{Sound.Star4, "Audio/Sound/GUI/star4"},
			{Sound.Unlock, "Audio/Sound/GUI/unlock"},
			{Sound.Bong, "Audio/Sound/GUI/bong"},
			{Sound.Proximity, "Audio/Sound/HUD/proximityBeep"},
			{Sound.MineExplode, "Audio/Sound/Mine/explosion"}
        };		
        // Index 0 is the menu track and index 1 is the game track, chosen by StartMusic.
        music = new string[2]; 
        music[0] = "Audio/Music/menu"; 
        music[1] = "Audio/Music/game"; 
		// Starts at 1 because source 0 is kept for music.
		nextSourceIndex = 1;         
	}

	private void Awake() {
		AudioListener.pause = false;
		LoadPrefs();		
		sources = GetComponents<AudioSource> ();
		// If the camera is not ready yet, the manager moves to it later, when CameraLoaded fires.
		if (PlacementManager.Instance.Cam != null) {
			transform.position = PlacementManager.Instance.Cam.transform.position;
		} else {
			PlacementManager.Instance.CameraLoaded += HandleCameraLoaded;
		}
		// Keeps music independent of AudioListener.volume, which carries the sound volume.
		sources[0].ignoreListenerVolume = true;
	}
	private void Start() {
		StartMusic();
	}

	private void OnDestroy() {
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
	}

	void HandleCameraLoaded (){
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
		transform.position = PlacementManager.Instance.Cam.transform.position;
	}

	private void UpdateMusicVolume() {
		sources[0].volume = MusicVolume; 
	}

	private void StartMusic() {
		if (UnitySceneManager.CurrentSceneName == UnitySceneManager.MenuSceneName) {
			PlayMusic(music[0]);
		} else {
			PlayMusic(music[1]);
		}
	}

	private void LoadPrefs() {
		// The default of 1 is passed as an int.
		soundVolume = PluginAgents.RemotePrefsAgent.GetFloat(PrefNames.Sound.ToString(), (int)defaultSoundVolume);
		musicVolume = PluginAgents.RemotePrefsAgent.GetFloat(PrefNames.Music.ToString(), (int)defaultSoundVolume);
	}

	//////////// SoundEffect ////////

    public void PlayOneShot(Sound sound) {        
        if (SoundVolume == 0) {
            return;
        }
        // Unlike Play(Sound), this indexes resourcePaths directly, so a Sound with no mapped path
        // throws.
        LoadAudioResource(resourcePaths[sound]);
        sources[nextSourceIndex].volume = SoundVolume;
        sources[nextSourceIndex].clip = resources[resourcePaths[sound]];
        Play(sources[nextSourceIndex]);
        ChangeSourceIndex();     
    }

	public void Play(Sound sound) {
		Play(sound, true);
	}

	public void Play(Sound sound, bool ignorePause) {
		string resourcePath;
		// Sounds with no mapped path are ignored without error.
		if (resourcePaths.TryGetValue(sound, out resourcePath)) {
			Play(resourcePaths[sound], ignorePause);
		}
	}

	private void Play(string resourcePath, bool ignorePause) {		
		if (!resources.ContainsKey(resourcePath)) {
			resources[resourcePath] = Resources.Load(resourcePath) as AudioClip;
		}
		Play(resources[resourcePath], ignorePause);
	}

	public void Play(AudioClip clip) {
		Play (clip, true);
	}

	public void Play(AudioClip clip, bool ignorePause) {
		if (SoundVolume == 0) {  // if sound off
			return;
		}
		sources[nextSourceIndex].volume = SoundVolume;
		sources[nextSourceIndex].clip = clip;
		Play (sources [nextSourceIndex], ignorePause);
		ChangeSourceIndex (); 
	}

	public void Play(AudioSource source) {
		Play (source, true);
	}
	public void Play(AudioSource source, bool ignorePause) {
		if (SoundVolume == 0) {  // if sound off
			return;
		}
		// When ignorePause is true, the effect still plays while AudioListener is paused. The
		// single-argument overloads pass true.
		source.ignoreListenerPause = ignorePause;
		source.Play();
	}

	private void ChangeSourceIndex() {
		// Cycles through indices 1..Length-1 and never reaches 0, which needs at least two sources
		// or the modulo divides by zero. With 4 sources, the order runs 1, 3, 2, 1.
		nextSourceIndex = (nextSourceIndex + 1) % (sources.Length - 1) + 1;
	}


	private void PlayMusic(string path) {
		// Music clips are loaded on every call and are not cached in resources.
		sources[0].clip = Resources.Load(path) as AudioClip;  
		sources[0].volume = MusicVolume;
		sources[0].loop = true;
		sources[0].Play();
	}

	private void StopMusic() {
		sources[0].Stop();
	}

	private void LoadAudioResource(string resourcePath) {
		if (!resources.ContainsKey(resourcePath)) {
			resources[resourcePath] = Resources.Load(resourcePath) as AudioClip;
		}
	}
}
