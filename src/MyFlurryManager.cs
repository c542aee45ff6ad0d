/*
 * Shows Flurry banner, interstitial and video ads on Android. It requests an ad space and displays
 * it only when the SDK reports that the space received an ad. Handlers are attached in OnEnable
 * and detached in OnDisable, so events are handled only while this component is active. When a
 * space has no ad or its fetch fails, the request goes back to MyAdNetworkSelectManager for
 * banners and interstitials, or to MyVideoAdManager for video, tagged "flurry" so another network
 * can be tried. Two flags stop a banner or interstitial from being displayed twice for one fetch,
 * and a completed video tells the video manager to grant coins.
 */
using UnityEngine;

public class MyFlurryManager : MonoBehaviour 
{
	public GameObject AdNetworkSelectManager;
	public MyVideoAdManager VideoAdManager;
	/// <summary>
	/// Cleared when a banner fetch starts or fails and set on the first display, so repeated
	/// receive events for one fetch display the banner only once.
	/// </summary>
	private bool isBannerVisible = false;
	private bool isInterstitialVisible = false;

	void OnEnable()
	{
		FlurryAndroidManager.adAvailableForSpaceEvent += adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent += adNotAvailableForSpaceEvent;
		FlurryAndroidManager.onAdClosedEvent += onAdClosedEvent;
		FlurryAndroidManager.onApplicationExitEvent += onApplicationExitEvent;
		FlurryAndroidManager.onRenderFailedEvent += onRenderFailedEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
		FlurryAndroidManager.onAdClickedEvent += onAdClickedEvent;
		FlurryAndroidManager.onAdOpenedEvent += onAdOpenedEvent;
		FlurryAndroidManager.onVideoCompletedEvent += onVideoCompletedEvent;



	}


	void OnDisable()
	{
		FlurryAndroidManager.adAvailableForSpaceEvent -= adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent -= adNotAvailableForSpaceEvent;
		FlurryAndroidManager.onAdClosedEvent -= onAdClosedEvent;
		FlurryAndroidManager.onApplicationExitEvent -= onApplicationExitEvent;
		FlurryAndroidManager.onRenderFailedEvent -= onRenderFailedEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent -= spaceDidReceiveAdEvent;
		FlurryAndroidManager.onAdClickedEvent -= onAdClickedEvent;
		FlurryAndroidManager.onAdOpenedEvent -= onAdOpenedEvent;
		FlurryAndroidManager.onVideoCompletedEvent -= onVideoCompletedEvent;


	}

	void Start ()
	{
		FlurryAndroid.onStartSession( MyGameConstants.FLURRY_APP_API_KEY, true, false );
	
	}

	public void ShowBanner(MyBannerSizeEnum selectedBannerSize)
	{
		
		// An Empty size means no banner is wanted, so nothing is fetched and the visibility flag
		// is left unchanged.
		if(selectedBannerSize==MyBannerSizeEnum.Empty) {
			return;
		}
		isBannerVisible = false;
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_BANNER, FlurryAdPlacement.BannerBottom );
	}

	
	public void ShowInterstitial()
	{
		// Clearing the flag before fetching lets the next receive event for this space display the
		// new interstitial.
		isInterstitialVisible = false;
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_INTERSTITIAL, FlurryAdPlacement.FullScreen );
	}
	
	public void PlayVideo()
	{
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_VIDEO, FlurryAdPlacement.FullScreen );
	}
	public void DestroyBanner()
	{
		Debug.Log("My Flurry DestroyBanner");
		FlurryAndroid.removeAd(MyGameConstants.FLURRY_ID_BANNER);
	}
	void adAvailableForSpaceEvent( string adSpace )
	{
		Debug.Log( "My Flurry adAvailableForSpaceEvent: " + adSpace );
		// you must call FlurryAndroid.displayAd when you intend to have the ad on screen
	}
	void adNotAvailableForSpaceEvent( string adSpace )
	{
		Debug.Log ("My Flurry adNotAvailableForSpaceEvent: " + adSpace);

		// Spaces are matched by exact string equality against the constant IDs. A space name that
		// matches none of the three is only logged.
		if (adSpace.Equals (MyGameConstants.FLURRY_ID_BANNER)) {
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowBanner_TryAnother("flurry");
			isBannerVisible = false;
		}

		if (adSpace.Equals (MyGameConstants.FLURRY_ID_INTERSTITIAL)) {
			// The interstitial and video spaces are removed before falling back to another
			// network, while the banner space is left in place.
			FlurryAndroid.removeAd(adSpace);

			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowInterstitial_TryAnother("flurry");
			isInterstitialVisible = false;
		}
		
		if (adSpace.Equals (MyGameConstants.FLURRY_ID_VIDEO)) {
			FlurryAndroid.removeAd(adSpace);	
			
			VideoAdManager.ShowVideo_TryAnother("flurry");
		}
	}
	void spaceDidFailToReceiveAdEvent( string adSpace )
	{
		// Applies the same per-space fallback as adNotAvailableForSpaceEvent, this time for a
		// fetch that failed outright.
		Debug.Log( "My Flurry spaceDidFailToReceiveAdEvent: " + adSpace );
		
		if (adSpace.Equals (MyGameConstants.FLURRY_ID_BANNER)) {
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowBanner_TryAnother("flurry");
			isBannerVisible = false;
		}
		
		if (adSpace.Equals (MyGameConstants.FLURRY_ID_INTERSTITIAL)) {
			FlurryAndroid.removeAd(adSpace);
			
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowInterstitial_TryAnother("flurry");
			isInterstitialVisible = false;
		}
		
		if (adSpace.Equals (MyGameConstants.FLURRY_ID_VIDEO)) {
			FlurryAndroid.removeAd(adSpace);	
			
			VideoAdManager.ShowVideo_TryAnother("flurry");
		}
	}
	void spaceDidReceiveAdEvent( string adSpace )
	{
		Debug.Log( "My Flurry spaceDidReceiveAdEvent: " + adSpace );
		if (adSpace.Equals (MyGameConstants.FLURRY_ID_BANNER)) {
			if(!isBannerVisible){
				// Uses the same placement as the fetch, and every space passes 1000 as the third
				// argument.
				FlurryAndroid.displayAd(adSpace, FlurryAdPlacement.BannerBottom, 1000 );
				isBannerVisible = true;
			}
		}
		
		if (adSpace.Equals (MyGameConstants.FLURRY_ID_INTERSTITIAL)) {
			if(!isInterstitialVisible){
				FlurryAndroid.displayAd(adSpace, FlurryAdPlacement.FullScreen, 1000);
				isInterstitialVisible = true;
			}
		}
		
		// Video has no visibility flag, so every receive event for the video space calls
		// displayAd.
		if (adSpace.Equals (MyGameConstants.FLURRY_ID_VIDEO)) {
			FlurryAndroid.displayAd(adSpace, FlurryAdPlacement.FullScreen, 1000 );
		}
	}
	void onVideoCompletedEvent( string adSpace )
	{
		// Removes the finished video space, then asks the video manager to grant the reward. This
		// is the only handler here that triggers a reward.
		FlurryAndroid.removeAd( adSpace );
		Debug.Log( "My Flurry onVideoCompletedEvent: " + adSpace );
		VideoAdManager.giveCoinsForPlayingVideo();
	}
	void onAdClosedEvent( string adSpace )
	{
		Debug.Log( "My Flurry onAdClosedEvent: " + adSpace );
		// Every closed ad space is removed, the banner included.
		FlurryAndroid.removeAd( adSpace );
	}
	void onApplicationExitEvent( string adSpace )
	{
		Debug.Log( "My Flurry onApplicationExitEvent: " + adSpace );
	}
	void onRenderFailedEvent( string adSpace )
	{
		Debug.Log( "My Flurry onRenderFailedEvent: " + adSpace );
	}
	void onAdClickedEvent( string adSpace )
	{
		Debug.Log( "My Flurry onAdClickedEvent: " + adSpace );
	}
	void onAdOpenedEvent( string adSpace )
	{
		Debug.Log( "My Flurry onAdOpenedEvent: " + adSpace );
	}


}
