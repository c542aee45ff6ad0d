// Stand-in for Flurry's ads for Android: an ad service is not rebuilt here. An ad is received when the
// network is reachable, else it fails; a full-screen ad opens, a space whose name ends in "Video"
// reports its video completed, then the player closes it. AdsOnScreen holds the spaces on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FlurryAdPlacement { BannerBottom, FullScreen }

public static class FlurryAndroid {
	public static Dictionary<string, FlurryAdPlacement> AdsOnScreen = new Dictionary<string, FlurryAdPlacement>();

	public static void onStartSession(string apiKey, bool enableTestAds, bool enableLogging) {
		Debug.Log("Flurry. Session started on " + apiKey);
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement adSize) {
		Debug.Log("Flurry. Fetch " + adSpace);
		FlurryAndroidManager.Fetched(adSpace, Application.internetReachability != NetworkReachability.NotReachable);
	}

	public static void displayAd(string adSpace, FlurryAdPlacement adSize, long timeout) {
		Debug.Log("Flurry. Display " + adSpace + " " + adSize);
		AdsOnScreen[adSpace] = adSize;
		if (adSize == FlurryAdPlacement.FullScreen)
			FlurryAndroidManager.Played(adSpace);
	}

	public static void removeAd(string adSpace) {
		if (AdsOnScreen.Remove(adSpace))
			Debug.Log("Flurry. Removed " + adSpace);
	}
}

public static class FlurryAndroidManager {
	public static event Action<string> adAvailableForSpaceEvent;
	public static event Action<string> adNotAvailableForSpaceEvent;
	public static event Action<string> onAdClosedEvent;
	public static event Action<string> onApplicationExitEvent;
	public static event Action<string> onRenderFailedEvent;
	public static event Action<string> spaceDidFailToReceiveAdEvent;
	public static event Action<string> spaceDidReceiveAdEvent;
	public static event Action<string> onAdClickedEvent;
	public static event Action<string> onAdOpenedEvent;
	public static event Action<string> onVideoCompletedEvent;

	internal static void Fetched(string adSpace, bool received) {
		Action<string> answer = received ? spaceDidReceiveAdEvent : spaceDidFailToReceiveAdEvent;
		answer?.Invoke(adSpace);
	}

	internal static void Played(string adSpace) {
		onAdOpenedEvent?.Invoke(adSpace);
		if (adSpace.EndsWith("Video"))
			onVideoCompletedEvent?.Invoke(adSpace);
		onAdClosedEvent?.Invoke(adSpace);
	}
}
