using System;
using System.Collections.Generic;
using ValintaMusicStreaming;

namespace BRANODEX
{
	/// <summary>
	/// Static facade over the Valinta player controller. All control calls are ignored until the
	/// controller reports loading finished, and controller callbacks are re-raised as the static
	/// events below.
	/// </summary>
	public class VPlayer
	{
		public delegate void PlaybackDelegate(string songName, string artistName);
		public delegate void VplayerErrorDelegate(string error);
		public delegate void NewAudioSourceDelegate(UnityEngine.AudioSource audioSource);
		public delegate void AdditionalSonfInfoDelegate(Dictionary<string, string> additionalLinks, UnityEngine.Texture2D bannerTex);

		public static event Action loadingStartEvent;
		public static event Action loadingEndEvent;
		public static event Action adStartedEvent;
		public static event Action adFinishedEvent;
		public static event PlaybackDelegate playbackStartedEvent;
		public static event Action playbackStoppedEvent;
		public static event VplayerErrorDelegate errorEvent;

		/// <summary>
		/// Gets called when the audio is being played shortly before the "Started" event is invoked. 
		/// </summary>
		public static event NewAudioSourceDelegate newSongAudioSourceEvent;
		public static event NewAudioSourceDelegate newAdAudioSourceEvent;

		/// <summary>
		/// Gets called when additional information are being send shortly before the "PlaybackStartedEvent" is invoked.
		/// </summary>
		public static event AdditionalSonfInfoDelegate additionalInfoEvent;

		/// <summary>
		/// Gets called when the playback is resumed after being paused. 
		/// </summary>
		public static event PlaybackDelegate playbackResumedEvent;

		/// <summary>
		/// Stores a list of all playlists available
		/// </summary>
		public static List<VPlaylist> playlists;

		/// <summary>
		/// Stores the crosspromo playlist with all cross-promoted games
		/// </summary>
		public static VPlaylist crosspromoPlaylist;

		/// <summary>
		/// Return False if ValintaMusicStreaming has not finished its initialize process, true if terminated.
		/// </summary>
		public static bool Available = false;

		/// <summary>
		/// Initilize the VMusicStreaming Setup from Valinta and registering all of the needed events
		/// </summary>
		public static void Initialize()
		{
			// The null check only logs. If the instance is missing, the subscriptions below still
			// dereference it and throw.
			if (VPlayerController.Instance == null)
			{
				UnityEngine.Debug.LogError("instance is null");
			}
			// Handlers are added on every call and never removed, so calling Initialize twice
			// delivers each notice twice.
			VPlayerController.Instance.controllerLoadingStartEvent += new Action(LoadingStart);
			VPlayerController.Instance.controllerLoadingEndEvent += new Action(LoadingEnd);
			VPlayerController.Instance.controllerAdStartedEvent += new Action(adStarted);
			VPlayerController.Instance.controllerAdFinishedEvent += new Action(adFinished);
			VPlayerController.Instance.controllerPlaybackStartedEvent += new VPlayerController.playbackDelegate(playbackStarted);
			VPlayerController.Instance.additionalSongInfoEvent += new VPlayerController.AdditionalSongInfoDelegate(additionalInfo);
			VPlayerController.Instance.controllerPlaybackStoppedEvent += new Action(playbackStopped);
			VPlayerController.Instance.controllerErrorEvent += new VPlayerController.ErrorDelegate(errorHandler);
			VPlayerController.Instance.controllerPlaybackResumedEvent += new Action(playbackResumed);
			VMusicPlayback.newAudioSourceEvent += new VMusicPlayback.NewAudioSource(NewSongAudioSourceHandler);
			VAdPlayback.newAudioSourceEvent += new VAdPlayback.NewAudioSource(NewAdAudioSourceHandler);
			// The playlists are read once here, so later catalogue changes are not picked up.
			playlists = ValintaPlayer.Instance.GetCatalogueInstance().GetAllPlaylists();
			GetCrosspromoPlaylist();
		}

		/// <summary>
		///Plays the music of the currently chosen playlist.
		/// </summary>
		public static void Play()
		{
			// Available turns true only in LoadingEnd. Until then Play and the other controls
			// return without doing anything.
			if (!Available)
			{
				return;
			}

			VPlayerController.Instance.Play();
		}

		/// <summary>
		/// Changes the currently chosen playlist to a new one.
		/// </summary>
		/// <param name="playlist"> Given playlist is played after this call</param>
		public static void ChangePlaylist(VPlaylist playlist)
		{
			if (!Available)
			{
				return;
			}

			// currentPlaylist is only set through this method, so it stays null until a playlist
			// has been chosen here.
			currentPlaylist = playlist;
			VPlayerController.Instance.Play(playlist);
		}

		/// <summary>
		/// Stops the currently running music playback.
		/// </summary>
		public static void Stop() 
		{
			if (!Available)
			{
				return;
			}

			VPlayerController.Instance.Stop();
		}

		/// <summary>
		/// Skips to the next song in chosen order.
		/// </summary>
		public static void Next()
		{
			if (!Available)
			{
				return;
			}

			VPlayerController.Instance.Skip();
		}
		
		/// <summary>
		/// Pauses the current playback at the current position.
		/// </summary>
		public static void Pause()
		{
			if (!Available)
			{
				return;
			}

			VPlayerController.Instance.Pause();
		}

		/// <summary>
		/// Sets up the crosspromo playlist for the Valinta player
		/// </summary>
		private static void GetCrosspromoPlaylist()
		{
			//Getting all songs into a virtual playlist
			crosspromoPlaylist = new VPlaylist(123, "crosspromo");
			// Song ids are list positions, so the first entry gets "0" and the fifth gets "4".
			// They are unique only within this playlist.
			for (int i = 0; i < PMCrossPromoMusicDataCollection.musicData.Count; i++)
			{
				VSong crosspromoSong = new VSong();
				crosspromoSong.Id = i.ToString();
				crosspromoSong.SongUrl = PMCrossPromoMusicDataCollection.musicData[i].songUrl;
				crosspromoSong.Title = PMCrossPromoMusicDataCollection.musicData[i].title;
				crosspromoSong.Artist = PMCrossPromoMusicDataCollection.musicData[i].artist;
				crosspromoSong.additionalLinks = PMCrossPromoMusicDataCollection.musicData[i].additionalLinks;
				crosspromoSong.BannerUrl = PMCrossPromoMusicDataCollection.musicData[i].bannerUrl;
				crosspromoPlaylist.AddSong(crosspromoSong);
			}
		}

		/// <summary>
		/// Gets called whenever the track has been resumed after being paused
		/// </summary>
		private static void playbackResumed()
		{
			// Resume passes on the song and artist cached by playbackStarted. Before any start
			// both are null.
			if (VPlayer.playbackResumedEvent != null)
			{
				VPlayer.playbackResumedEvent(currentSongName, currentArtistName);
			}
			//Also calling the AdditionalInfoEvent because CrosspromoWidget relies on that event
			if (currentAdditionalLinks != null && currentBannerTex != null && additionalInfoEvent != null)
			{
				additionalInfoEvent(currentAdditionalLinks, currentBannerTex);
			}
		}

		private static void NewSongAudioSourceHandler(UnityEngine.AudioSource audioSource)
		{
			if (newSongAudioSourceEvent != null)
			{
				newSongAudioSourceEvent(audioSource);
			}
		}

		private static void NewAdAudioSourceHandler(UnityEngine.AudioSource audioSource)
		{
			if (newAdAudioSourceEvent != null)
			{
				newAdAudioSourceEvent(audioSource);
			}
		}

		private static void LoadingStart()
		{
			if (loadingStartEvent != null)
			{
				loadingStartEvent();
			}
		}

		private static void LoadingEnd()
		{
			// Set before loadingEndEvent fires, so listeners can call Play from inside that event.
			Available = true;
			if (loadingEndEvent != null)
			{
				loadingEndEvent();
			}
		}

		private static void adStarted()
		{
			if (adStartedEvent != null)
			{
				adStartedEvent();
			}
		}

		private static void adFinished()
		{
			if (adFinishedEvent != null)
			{
				adFinishedEvent();
			}
		}

		private static void playbackStarted(string songName, string artistName)
		{
			if (playbackStartedEvent != null)
			{
				playbackStartedEvent(songName, artistName);
			}
			//Resetting the additional links here, so that the crosspromo widget can distinguish between both events
			currentSongName = songName;
			currentArtistName = artistName;
			currentAdditionalLinks = null;
			currentBannerTex = null;
		}

		private static void additionalInfo(Dictionary<string, string> additionalLinks, UnityEngine.Texture2D bannerTex)
		{
			if (additionalInfoEvent != null)
			{
				additionalInfoEvent(additionalLinks, bannerTex);
			}
			//Saving information to resume them in case the track pauses
			currentAdditionalLinks = additionalLinks;
			currentBannerTex = bannerTex;
		}

		private static void playbackStopped()
		{
			if (playbackStoppedEvent != null)
			{
				playbackStoppedEvent();
			}
		}

		private static void errorHandler(string s)
		{
			if (errorEvent != null)
			{
				errorEvent(s);
			}
		}
		
		public static VPlaylist currentPlaylist;
		private static string currentSongName;
		private static string currentArtistName;
		private static Dictionary<string, string> currentAdditionalLinks;
		private static UnityEngine.Texture2D currentBannerTex;
	}
}
