/*
 * Routes requests for rewarded videos and offer walls to ad providers and reports each outcome
 * through its events. Providers are registered by tag through InitProviders or AddNewProvider.
 * Per-variant sequences decide the order in which tags are tried: a variant without its own
 * sequence falls back to DEFAULT, and with no sequence at all every registered tag is tried.
 * ShowVideoForCoin remembers the ad it started in actualVideo. The provider's success, fail or
 * cancel callback then clears isDisplayed, credits points to that tag and re-caches the video.
 * Offer-wall points are polled synchronously from each enabled provider and summed.
 */
using System.Collections.Generic;
using UnityEngine;
using PM.Utils;

namespace PM.FreePoints
{
	public class PMFreePointsEarning : MonoBehaviour
	{
		/// <summary>
		/// Sequence key used when the requested variant has none, and the variant cached when an ad
		/// has an empty variant.
		/// </summary>
		private const string DefaultVariant = "DEFAULT";

		public event AdActionInt EarnPointsByOfferWallEvent;
		public event AdActionInt VideoWatchedWithSuccessEvent;
		public event AdAction VideoWatchingCaneceledEvent;
		public event AdAction FailWhileShowingOfferWallEvent;
		public event AdAction FailWhileWathchingVideoEvent;
		public event AdAction FailToGetOfferWallPointsEvent;
		public event AdAction<int, string> GetOfferWallPointsEvent;
		public event AdActionInt GetAllOfferWallPointsEvent;

		private PMProvidersManager providersManager;
		private Dictionary<string, IProvider> providers = new Dictionary<string, IProvider>();
		/// <summary>
		/// Providers already subscribed to, so adding one again, even under another tag, does not
		/// attach its handlers twice and fire each event twice.
		/// </summary>
		private HashSet<IVideoAds> listenedVideoProviders = new HashSet<IVideoAds>();
		private Dictionary<string, AdSequenceReader> videoSequences = new Dictionary<string, AdSequenceReader>();
		private Dictionary<string, AdSequenceReader> offerWallSequences = new Dictionary<string, AdSequenceReader>();
		/// <summary>
		/// Running total of video reward points per provider tag, held in memory for this
		/// component's lifetime.
		/// </summary>
		private Dictionary<string, int> pointsByProvider = new Dictionary<string, int>();
		/// <summary>
		/// Ad of the most recently started video; callbacks credit and re-cache by its Name, and it
		/// stays set after the video ends.
		/// </summary>
		private Ad actualVideo;
		private bool isDisplayed;

		public bool IsDisplayed
		{
			get { return isDisplayed; }
		}

		/// <summary>
		/// Stores the manager only, without subscribing to its providers; AvailableVideo still
		/// falls back to it for tags not registered here.
		/// </summary>
		public void Initialize(PMProvidersManager providersManager)
		{
			this.providersManager = providersManager;
		}

		public void InitProviders(PMProvidersManager providersManager)
		{
			this.providersManager = providersManager;
			foreach (KeyValuePair<string, IProvider> pair in providersManager.GetProviders())
			{
				AddNewProvider(pair.Key, pair.Value);
			}
		}

		public void AddNewProvider(string providerTag, IProvider provider)
		{
			if (provider == null)
				return;
			// A tag that is already present is replaced; the old provider stays subscribed.
			providers[providerTag] = provider;
			IVideoAds video = provider as IVideoAds;
			if (video != null && !listenedVideoProviders.Contains(video))
			{
				listenedVideoProviders.Add(video);
				video.VideoWatchedWithSuccessEvent += OnVideoWatchedWithSuccess;
				video.FailWhileWathchingVideoEvent += OnFailWhileWathchingVideo;
				video.VideoWatchingCaneceledEvent += OnVideoWatchingCanceled;
				// Providers that cache before showing get a DEFAULT video cached as soon as they
				// are first subscribed.
				if (video.Availability == PMVideoAvailability.after_cache)
					video.CacheVideo(DefaultVariant);
			}
		}

		public void AddVideoAdsSequence(string variant, string sequence)
		{
			// Stored under the variant as given; FindSequence also tries the upper-case form
			// first.
			videoSequences[variant] = LoadSequence(variant, sequence, PMSequenceType.video);
		}

		public void AddOfferWallsSequence(string variant, string sequence)
		{
			offerWallSequences[variant] = LoadSequence(variant, sequence, PMSequenceType.offer_wall);
		}

		/// <summary>
		/// True when any tag for the variant has an enabled provider with a ready video; nothing is
		/// shown or counted.
		/// </summary>
		public bool IsAnyVideoAdAvailable(string variant)
		{
			foreach (string tag in ProviderTags(videoSequences, variant))
			{
				if (AvailableVideo(tag) != null)
					return true;
			}
			return false;
		}

		public void ShowVideoForCoin(string variant)
		{
			// The shown Ad is taken from the sequence, so AdShowed is called on the same objects
			// that ProviderTags checks with LimitReached; without a sequence, a new Ad is made for
			// the tag.
			AdSequenceReader sequence = FindSequence(videoSequences, variant);
			foreach (string tag in ProviderTags(videoSequences, variant))
			{
				IVideoAds video = AvailableVideo(tag);
				if (video == null)
					continue;
				actualVideo = sequence != null ? FindAd(sequence, tag) : new Ad(tag);
				actualVideo.AdShowed();
				isDisplayed = true;
				if (PMLogger.DEBUG) PMLogger.Log("PMFreePointsEarning : video from " + tag + " for variant " + variant);
				// The result arrives later through the provider's events, handled by
				// OnVideoWatchedWithSuccess, OnFailWhileWathchingVideo and
				// OnVideoWatchingCanceled.
				video.ShowVideoForCoin(variant);
				return;
			}
			if (PMLogger.DEBUG) PMLogger.Log("PMFreePointsEarning : no video available for variant " + variant);
			// No provider had a ready video, so failure is reported at once and isDisplayed keeps
			// its value.
			if (FailWhileWathchingVideoEvent != null)
				FailWhileWathchingVideoEvent();
		}

		public void ShowOfferWall(string variant)
		{
			foreach (string tag in ProviderTags(offerWallSequences, variant))
			{
				IOfferWall offerWall = OfferWall(tag);
				// Tags are tried in order, and the first provider whose ShowOfferWall returns true
				// ends the search.
				if (offerWall != null && offerWall.ShowOfferWall(variant))
					return;
			}
			if (FailWhileShowingOfferWallEvent != null)
				FailWhileShowingOfferWallEvent();
		}

		/// <summary>
		/// Example: providers A with 3 points and B with 0 raise GetOfferWallPointsEvent(3, A),
		/// then (0, B), then GetAllOfferWallPointsEvent(3) and EarnPointsByOfferWallEvent(3);
		/// EarnPointsByOfferWallEvent fires only for a positive total.
		/// </summary>
		public void GetOfferWallPoints(string variant)
		{
			int all = 0;
			bool asked = false;
			foreach (string tag in ProviderTags(offerWallSequences, variant))
			{
				IOfferWall offerWall = OfferWall(tag);
				if (offerWall == null)
					continue;
				asked = true;
				int points = offerWall.GetOfferWallPoints();
				all += points;
				if (GetOfferWallPointsEvent != null)
					GetOfferWallPointsEvent(points, tag);
			}
			// No enabled offer-wall provider was found, which is reported as a failure rather than
			// as zero points.
			if (!asked)
			{
				if (FailToGetOfferWallPointsEvent != null)
					FailToGetOfferWallPointsEvent();
				return;
			}
			if (GetAllOfferWallPointsEvent != null)
				GetAllOfferWallPointsEvent(all);
			if (all > 0 && EarnPointsByOfferWallEvent != null)
				EarnPointsByOfferWallEvent(all);
		}

		public Ad GetActualVideo()
		{
			return actualVideo;
		}

		/// <summary>
		/// Returns zero for a null tag or for a tag that has earned nothing yet.
		/// </summary>
		public int GetPointsForProvider(string providerTag)
		{
			int points;
			if (providerTag != null && pointsByProvider.TryGetValue(providerTag, out points))
				return points;
			return 0;
		}

		private void OnVideoWatchedWithSuccess(int points)
		{
			isDisplayed = false;
			if (actualVideo != null)
			{
				// Example: 10 points earned before plus 5 now stores 15 under the ad's tag.
				pointsByProvider[actualVideo.Name] = GetPointsForProvider(actualVideo.Name) + points;
				CacheAgain(actualVideo.Name);
			}
			if (VideoWatchedWithSuccessEvent != null)
				VideoWatchedWithSuccessEvent(points);
		}

		private void OnFailWhileWathchingVideo()
		{
			isDisplayed = false;
			if (actualVideo != null)
				CacheAgain(actualVideo.Name);
			if (FailWhileWathchingVideoEvent != null)
				FailWhileWathchingVideoEvent();
		}

		private void OnVideoWatchingCanceled()
		{
			isDisplayed = false;
			if (actualVideo != null)
				CacheAgain(actualVideo.Name);
			if (VideoWatchingCaneceledEvent != null)
				VideoWatchingCaneceledEvent();
		}

		/// <summary>
		/// Only providers that cache before showing get a new video, for the ad's variant, or
		/// DEFAULT when that variant is empty.
		/// </summary>
		private void CacheAgain(string providerTag)
		{
			IProvider provider;
			if (providers.TryGetValue(providerTag, out provider) && provider is IVideoAds
				&& (provider as IVideoAds).Availability == PMVideoAvailability.after_cache)
			{
				(provider as IVideoAds).CacheVideo(actualVideo.Variant == string.Empty ? DefaultVariant : actualVideo.Variant);
			}
		}

		private AdSequenceReader LoadSequence(string variant, string sequence, PMSequenceType type)
		{
			AdSequenceReader reader = new AdSequenceReader();
			reader.LoadAdSequence(sequence, variant, type);
			return reader;
		}

		// The variant's own sequence, else the DEFAULT one; null when the config has neither.
		private AdSequenceReader FindSequence(Dictionary<string, AdSequenceReader> sequences, string variant)
		{
			AdSequenceReader sequence;
			// Lookup order is the upper-cased variant, then the variant as given, then DEFAULT; a
			// null variant goes straight to DEFAULT.
			if (variant != null && sequences.TryGetValue(variant.ToUpper(), out sequence))
				return sequence;
			if (variant != null && sequences.TryGetValue(variant, out sequence))
				return sequence;
			if (sequences.TryGetValue(DefaultVariant, out sequence))
				return sequence;
			return null;
		}

		// Provider tags in the order the sequence gives them, or every known provider without one.
		private List<string> ProviderTags(Dictionary<string, AdSequenceReader> sequences, string variant)
		{
			List<string> tags = new List<string>();
			AdSequenceReader sequence = FindSequence(sequences, variant);
			if (sequence == null)
			{
				tags.AddRange(providers.Keys);
				return tags;
			}
			// Tags whose ad has reached its limit are skipped, and a repeated tag is kept once at
			// its first place; for example, A, B, A with B at its limit gives only A.
			for (int i = 0; i != sequence.Count; i++)
			{
				if (!sequence[i].LimitReached() && !tags.Contains(sequence[i].Name))
					tags.Add(sequence[i].Name);
			}
			return tags;
		}

		private Ad FindAd(AdSequenceReader sequence, string providerTag)
		{
			for (int i = 0; i != sequence.Count; i++)
			{
				if (sequence[i].Name == providerTag)
					return sequence[i];
			}
			// A tag missing from the sequence gets a new Ad tied to that sequence.
			return new Ad(providerTag, sequence);
		}

		private IVideoAds AvailableVideo(string providerTag)
		{
			IProvider provider;
			// Tags not registered here are looked up in the providers manager, whereas OfferWall
			// uses only registered providers.
			if (!providers.TryGetValue(providerTag, out provider) && providersManager != null && providersManager.ContainsKey(providerTag))
				provider = providersManager[providerTag];
			IVideoAds video = provider as IVideoAds;
			// A video is usable only if both the provider and its video are enabled and a video is
			// ready now.
			if (video == null || !provider.IsProviderEnable || !video.IsVideoEnable || !video.IsVideoAvailable())
				return null;
			return video;
		}

		private IOfferWall OfferWall(string providerTag)
		{
			IProvider provider;
			if (!providers.TryGetValue(providerTag, out provider))
				return null;
			if (!provider.IsProviderEnable)
				return null;
			return provider as IOfferWall;
		}
	}
}
