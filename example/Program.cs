// The start: does the engine's part. Scene.Load builds the scene (the objects that the game's scripts
// find by name, with the references that the engine's scene sets) and runs its first frame; Main then
// plays a session, each job once: a tap is SendMessage("OnClick") on the button, and where no button
// is there, the call that the screen owning it makes.
using UnityEngine;

/// <summary>
/// Destroys whatever scene was loaded, builds the object tree that the game's scripts look up by
/// name, sets the references a scene would hold, then runs the first frame, so it can be called
/// again on the same persistent folder, as the tests do.
/// </summary>
public static class Scene {
	public static void Load() {
		Engine.UnloadScene();
		// UI Root is a root object, and the three screens hang under its Camera, so a path such as
		// /UI Root/Camera/InAppAdScreen reaches them.
		GameObject camera = Child(Child(null, "UI Root"), "Camera");

		GameObject startScreen = HiddenChild(camera, "StartScreen");
		UILabel coinLabel = Child(startScreen, "CoinLabel").AddComponent<UILabel>();
		GameObject shareButton = Child(startScreen, "FacebookShareButton");
		GameObject gameManager = new GameObject("GameManager");
		gameManager.AddComponent<MyGameManager>();
		// Set after AddComponent has already run Awake and OnEnable on the active manager, but
		// before RunFrame at the end runs Start, so only Start and later code see it.
		gameManager.GetComponent<MyScreensLoader>().StartScreen = startScreen;
		// The RequireComponent on MySoundManager makes AddComponent add an AudioSource first,
		// which PlaySoundClick then plays through.
		new GameObject("SoundManager").AddComponent<MySoundManager>().ClickSound = new AudioClip { name = "click" };

		MyFacebookManager facebook = new GameObject("MyFacebookManager").AddComponent<MyFacebookManager>();
		facebook.TopBarCoinLabel = coinLabel;
		facebook.FacebookAppShareButton = shareButton.AddComponent<UIButton>();
		// A tap, SendMessage("OnClick") on this button, reaches the UIEventListener, which calls
		// the share.
		UIEventListener.Get(shareButton).onClick = go => facebook.FacebookAppShareForCoins();

		// A row template kept as an active root object outside UI Root; the ad screen receives it
		// as LblAdOrder_Prefab.
		GameObject adButton = new GameObject("InAppAdButton");
		adButton.AddComponent<MyInAppAdButtonManager>();
		// The labels are added as Order, Name, Description, which is the order
		// GetComponentsInChildren returns them in the tests.
		foreach (string label in new[] { "Order", "Name", "Description" })
			Child(adButton, label).AddComponent<UILabel>();
		Child(adButton, "Icon").AddComponent<UITexture>();
		GameObject inAppAdScreen = HiddenChild(camera, "InAppAdScreen");
		GameObject scrollview = Child(inAppAdScreen, "Scrollview");
		scrollview.AddComponent<UIScrollBar>();
		Child(scrollview, "Grid").AddComponent<UIGrid>();
		MyInAppAdManager inAppAd = inAppAdScreen.AddComponent<MyInAppAdManager>();
		inAppAd.LblAdOrder_Prefab = adButton;
		inAppAd.lbl_verifyInternet = Child(inAppAdScreen, "VerifyInternetLabel");
		inAppAd.lbl_loading = Child(inAppAdScreen, "LoadingLabel");
		inAppAd.BackButton = Child(inAppAdScreen, "BackButton");

		GameObject hintDialog = HiddenChild(camera, "HintDialog");
		MyHintDialogBoxManager hint = hintDialog.AddComponent<MyHintDialogBoxManager>();
		hint.SolveHintIcon = Child(hintDialog, "SolveHintIcon").AddComponent<UISprite>();
		hint.ShowLetterHintIcon = Child(hintDialog, "ShowLetterHintIcon").AddComponent<UISprite>();
		hint.RemoveLetterHintIcon = Child(hintDialog, "RemoveLetterHintIcon").AddComponent<UISprite>();
		hint.UILabelTitle = Child(hintDialog, "Title").AddComponent<UILabel>();
		hint.UILabelMessage = Child(hintDialog, "Message").AddComponent<UILabel>();
		hint.OkButton = Child(hintDialog, "OkButton");
		hint.CancelButton = Child(hintDialog, "CancelButton");

		MyFlurryManager flurry = new GameObject("MyFlurryManager").AddComponent<MyFlurryManager>();
		flurry.AdNetworkSelectManager = new GameObject("AdNetworkSelectManager");
		flurry.AdNetworkSelectManager.AddComponent<MyAdNetworkSelectManager>();
		flurry.VideoAdManager = new GameObject("VideoAdManager").AddComponent<MyVideoAdManager>();
		flurry.VideoAdManager.TopBarCoinLabel = coinLabel;

		// Calls Start once on each component of every object that is active now, so the three
		// hidden screens are skipped.
		Engine.RunFrame();
	}

	/// <summary>
	/// A null parent makes a root object, which a path starting with / can reach.
	/// </summary>
	private static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		if (parent != null)
			child.transform.parent = parent.transform;
		return child;
	}

	// a screen is hidden until shown, so its references are set before it wakes
	private static GameObject HiddenChild(GameObject parent, string name) {
		GameObject screen = Child(parent, name);
		screen.SetActive(false);
		return screen;
	}
}

public static class Program {
	public static void Main() {
		Scene.Load();
		Debug.Log("== Coins after the start: " + MyPlayerPrefsManager.loadCoin());
		MyScreensLoader screens = GameObject.Find("GameManager").GetComponent<MyScreensLoader>();

		GameObject.Find("FacebookShareButton").SendMessage("OnClick");
		Debug.Log("== Coins after the Facebook share: " + MyPlayerPrefsManager.loadCoin());
		GameObject.Find("MyFacebookManager").GetComponent<MyFacebookManager>().FacebookAppShareScreenshot();

		MyFlurryManager flurry = GameObject.Find("MyFlurryManager").GetComponent<MyFlurryManager>();
		flurry.ShowBanner(MyBannerSizeEnum.Banner);
		// Lists the ad spaces the Flurry stub holds on screen, just before DestroyBanner removes
		// the banner.
		Debug.Log("== Ads on screen: " + string.Join(", ", FlurryAndroid.AdsOnScreen.Keys));
		flurry.DestroyBanner();
		flurry.ShowInterstitial();
		flurry.PlayVideo();
		Debug.Log("== Coins after the video: " + MyPlayerPrefsManager.loadCoin());

		MyHintDialogBoxManager hint = GameObject.Find("HintDialog").GetComponent<MyHintDialogBoxManager>();
		// Set before LoadScreen activates the dialog; the tests find this title, message and icon
		// already shown right after LoadScreen.
		hint.HintType = MyHintEnum.HINT_SHOW_LETTER;
		hint.TitleText = "Show a letter";
		hint.MessageText = "Show one letter for " + MyGameConstants.COIN_HINT_SHOW_LETTER + " coins?";
		hint.dialogBoxDelegate = answer => Debug.Log("== The hint dialog answered " + answer);
		screens.LoadScreen(hint.gameObject);
		// The OK tap hands the answer to dialogBoxDelegate, which logs it.
		GameObject.Find("OkButton").SendMessage("OnClick");

		screens.LoadScreen(GameObject.Find("InAppAdScreen"));
		// The leading / anchors the path at the root object UI Root.
		Transform grid = GameObject.Find("/UI Root/Camera/InAppAdScreen/Scrollview/Grid").transform;
		for (int i = 0; i < grid.childCount; i++) {
			MyInAppAdButtonManager app = grid.GetChild(i).gameObject.GetComponent<MyInAppAdButtonManager>();
			Debug.Log("== App " + grid.GetChild(i).gameObject.name + ": " + app.appOrder + ". " + app.appName + " (" + app.appDescription.Replace("\n", " ") + ") " + app.appURL);
		}
		// Taps the second row only when at least two were listed, which a server that can't be
		// reached prevents.
		if (grid.childCount > 1)
			grid.GetChild(1).gameObject.SendMessage("OnClick");
		// Back returns to the start screen, as the tests check.
		GameObject.Find("BackButton").SendMessage("OnClick");

		Debug.Log("== Coins at the end: " + MyPlayerPrefsManager.loadCoin());
	}
}
