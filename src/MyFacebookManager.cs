/*
 * Drives two Facebook SDK flows: an app-share feed post that credits coins, and a screenshot
 * upload to the user's photos. Each flow moves through FB.Init, then FB.Login, then the post, with
 * each step started from the previous step's callback. Each public entry point checks
 * FB.IsInitialized and FB.IsLoggedIn and resumes at the first missing step. The feed path writes
 * the coin reward and a shared flag through MyPlayerPrefsManager and disables the share button.
 */
using UnityEngine;
using System.Collections;

public class MyFacebookManager : MonoBehaviour {
	public UILabel TopBarCoinLabel;
	public UIButton FacebookAppShareButton;

	public void FacebookAppShareForCoins(){
		Debug.Log("Facebook. FacebookAppShareForCoins");
		
		if(!FB.IsInitialized){
			Debug.Log("Facebook. if (!FB.IsInitialized)");
			FacebookInitialize ();
		}else{
			if(!FB.IsLoggedIn){
				Debug.Log("Facebook. if (!FB.IsLoggedIn)");
				FacebookLogin();
			}else{
				Debug.Log("Facebook. if (is Initialized and Logged)");
				FacebookFeed();
			}
		}
	}
	
	public void FacebookAppShareScreenshot(){
		
		Debug.Log("Facebook. FacebookAppShareForCoins");
		
		if(!FB.IsInitialized){
			Debug.Log("Facebook. if (!FB.IsInitialized)");
			// Init's first argument runs when initialization completes, so this goes on to the
			// screenshot login instead of the feed login.
			FB.Init(FacebookLoginForScreenshot, OnHideUnity, null);
		}else{
			if(!FB.IsLoggedIn){
				Debug.Log("Facebook. if (!FB.IsLoggedIn)");
				FacebookLoginForScreenshot();
			}else{
				Debug.Log("Facebook. if (is Initialized and Logged)");
				StartCoroutine(TakeScreenshot());
			}
		}
	}
	
	void FacebookInitialize(){
		Debug.Log("Facebook. FacebookInitialize()");
		FB.Init(FacebookLogin, OnHideUnity, null);
	}
	
	void FacebookLogin(){
		Debug.Log("Facebook. FacebookLogin()");
		// Asks for the email permission. The FBResult overload of FacebookFeed is the login
		// callback, and it posts only if the user ended up logged in.
		FB.Login("email", FacebookFeed);
		
	}
	
	void FacebookFeed(){
		
		Debug.Log("Facebook. FacebookFeed()");
		
		FB.Feed(
			linkName: Localization.Get("AppName"),
			linkCaption: "www.studio.example",
			link: "http://play.google.com/store/apps/details?id=com.dratavan.guesswhosaidthat",
			linkDescription: "Do you know who said D'Oh!, Bazinga, or Yabba dabba do? Then, try Guess who said that!",
			callback:  GiveCoinsForFacebookAppShare
			);
		
		// Coins are credited right after FB.Feed is called, not in its callback. For example, with
		// 400 saved coins, 650 is saved and shown.
		int currentCoins = MyPlayerPrefsManager.loadCoin ();
		MyPlayerPrefsManager.saveCoin (currentCoins + MyGameConstants.COIN_FACEBOOK_APP_SHARE);

		// The label may be missing or hidden on the current screen, so it is refreshed only when
		// it is present and enabled.
		if(TopBarCoinLabel!=null && TopBarCoinLabel.enabled)
			TopBarCoinLabel.text = (currentCoins + MyGameConstants.COIN_FACEBOOK_APP_SHARE).ToString();

		MyPlayerPrefsManager.saveIfSharedAppUsingFacebook (1);
		FacebookAppShareButton.isEnabled = false;
		
	}


	void FacebookFeed(FBResult result) {
		if (FB.IsLoggedIn)
			FacebookFeed ();
	}

	void FacebookLoginForScreenshot(){
		Debug.Log("Facebook. FacebookLoginForScreenshot()");
		FB.Login("email", FacebookScreenshot);
	}

	void FacebookScreenshot(FBResult result) {
		if (FB.IsLoggedIn)
			FacebookTakeScreenshot ();
	}
	
	void GiveCoinsForFacebookAppShare(FBResult response){
	}

	void OnHideUnity(bool isGameShown) {
		Debug.Log("Facebook. OnHideUnity(bool isGameShown) isGameShown="+isGameShown);
	}
	
	
	
	
	
	//Facebook Screenshot
	
	public void FacebookTakeScreenshot(){
		StartCoroutine(TakeScreenshot());
	}
	
	IEnumerator TakeScreenshot()
	{
		// ReadPixels runs after the frame has finished rendering, so the capture holds the
		// complete frame.
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		var tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		// Read screen contents into the texture
		tex.ReadPixels( new Rect(0, 0, width, height ), 0, 0 );
		tex.Apply();

		byte[] screenshot = tex.EncodeToPNG();
		// Only the PNG bytes are needed for the upload, so the texture is destroyed as soon as
		// they are extracted.
		Destroy(tex);

		var wwwForm = new WWWForm();

		wwwForm.AddBinaryData("image", screenshot,    "InteractiveConsole.png");
		wwwForm.AddField("message", "herp derp.  I did a thing!  Did I do this right?");

		// Sends the form as a POST to the logged-in user's photos edge of the Graph API, with
		// TakeScreenshotCallback receiving the result.
		FB.API("me/photos", Facebook.HttpMethod.POST, TakeScreenshotCallback, wwwForm);
	}
	
	void TakeScreenshotCallback(FBResult result){
		
	}
}
