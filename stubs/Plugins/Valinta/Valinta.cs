// Stand-in for the Valinta music-streaming SDK: player, controller, catalogue, playlists and songs. There is no Valinta server here, so the catalogue is empty and a song plays as a silent three-minute clip on an AudioSource (nothing is streamed or heard).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValintaMusicStreaming
{
    public class VSong
    {
        public string Id;
        public string SongUrl;
        public string Title;
        public string Artist;
        public string BannerUrl;
        public Dictionary<string, string> additionalLinks;
    }

    public class VPlaylist
    {
        public int Id;
        public string Name;
        public List<VSong> Songs = new List<VSong>();

        public VPlaylist(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public void AddSong(VSong song)
        {
            Songs.Add(song);
        }
    }

    // An ad creative of a VAST response.
    public class VCreative
    {
    }

    public class VCatalogue
    {
        readonly List<VPlaylist> playlists = new List<VPlaylist>();

        public List<VPlaylist> GetAllPlaylists()
        {
            return playlists;
        }
    }

    public class VMusicPlayback
    {
        public delegate void NewAudioSource(AudioSource audioSource);

        public static event NewAudioSource newAudioSourceEvent;

        internal static void OnNewAudioSource(AudioSource audioSource)
        {
            if (newAudioSourceEvent != null)
            {
                newAudioSourceEvent(audioSource);
            }
        }
    }

    public class VAdPlayback
    {
        public delegate void NewAudioSource(AudioSource audioSource);

        public static event NewAudioSource newAudioSourceEvent;
    }

    public class ValintaPlayer : MonoBehaviour
    {
        public static ValintaPlayer Instance;

        public string ValintaApplicationID = "";

        readonly VCatalogue catalogue = new VCatalogue();

        // Creates the controller on this object; it reports loading start and end over the next frames.
        public void InitComponents()
        {
            Instance = this;
            if (GetComponent<VPlayerController>() == null)
            {
                VPlayerController.Instance = gameObject.AddComponent<VPlayerController>();
            }
        }

        public VCatalogue GetCatalogueInstance()
        {
            return catalogue;
        }
    }

    public class VPlayerController : MonoBehaviour
    {
        public delegate void playbackDelegate(string songName, string artistName);
        public delegate void AdditionalSongInfoDelegate(Dictionary<string, string> additionalLinks, Texture2D bannerTex);
        public delegate void ErrorDelegate(string error);

        public static VPlayerController Instance;

        public event Action controllerLoadingStartEvent;
        public event Action controllerLoadingEndEvent;
        public event Action controllerAdStartedEvent;
        public event Action controllerAdFinishedEvent;
        public event playbackDelegate controllerPlaybackStartedEvent;
        public event AdditionalSongInfoDelegate additionalSongInfoEvent;
        public event Action controllerPlaybackStoppedEvent;
        public event Action controllerPlaybackResumedEvent;
        public event ErrorDelegate controllerErrorEvent;

        const int SongSeconds = 180;

        VPlaylist playlist;
        int songIndex;
        bool playing;
        bool paused;
        AudioSource source;

        void Awake()
        {
            Instance = this;
        }

        IEnumerator Start()
        {
            if (controllerLoadingStartEvent != null)
            {
                controllerLoadingStartEvent();
            }
            yield return null;
            if (controllerLoadingEndEvent != null)
            {
                controllerLoadingEndEvent();
            }
        }

        // A song that has played to its end is followed by the next one.
        void Update()
        {
            if (playing && !paused && source != null && !source.isPlaying)
            {
                Skip();
            }
        }

        // Resumes a paused song, or plays the current playlist, or the catalogue's first one.
        public void Play()
        {
            if (playing && !paused)
            {
                return;
            }
            if (paused && source != null)
            {
                paused = false;
                source.UnPause();
                if (controllerPlaybackResumedEvent != null)
                {
                    controllerPlaybackResumedEvent();
                }
                return;
            }
            if (playlist == null)
            {
                List<VPlaylist> all = ValintaPlayer.Instance != null ? ValintaPlayer.Instance.GetCatalogueInstance().GetAllPlaylists() : null;
                if (all == null || all.Count == 0)
                {
                    Error("No playlist to play");
                    return;
                }
                playlist = all[0];
            }
            Play(playlist);
        }

        public void Play(VPlaylist newPlaylist)
        {
            if (newPlaylist == null || newPlaylist.Songs.Count == 0)
            {
                Error("The playlist has no songs");
                return;
            }
            playlist = newPlaylist;
            songIndex = 0;
            StartSong();
        }

        public void Skip()
        {
            if (playlist == null || playlist.Songs.Count == 0)
            {
                return;
            }
            songIndex = (songIndex + 1) % playlist.Songs.Count;
            StartSong();
        }

        public void Pause()
        {
            if (!playing || paused)
            {
                return;
            }
            paused = true;
            source.Pause();
            if (controllerPlaybackStoppedEvent != null)
            {
                controllerPlaybackStoppedEvent();
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            if (source != null)
            {
                source.Stop();
            }
            if (controllerPlaybackStoppedEvent != null)
            {
                controllerPlaybackStoppedEvent();
            }
        }

        void StartSong()
        {
            VSong song = playlist.Songs[songIndex];
            playing = true;
            paused = false;
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                source.playOnAwake = false;
            }
            source.clip = AudioClip.Create(song.Title ?? "song", SongSeconds * 44100, 2, 44100, true);
            VMusicPlayback.OnNewAudioSource(source);
            source.Play();
            Debug.Log("Valinta: playing " + song.Title + " - " + song.Artist + " (" + song.SongUrl + ")");
            if (controllerPlaybackStartedEvent != null)
            {
                controllerPlaybackStartedEvent(song.Title, song.Artist);
            }
            // The banner image is not downloaded here.
            if (song.additionalLinks != null && additionalSongInfoEvent != null)
            {
                additionalSongInfoEvent(song.additionalLinks, null);
            }
        }

        void Error(string message)
        {
            if (controllerErrorEvent != null)
            {
                controllerErrorEvent(message);
            }
        }
    }
}
