/*
 * Runs the game under xUnit against the stub engine and checks what each screen and manager leaves
 * behind: saved coins, label texts, the stub Facebook's last post, the Flurry stub's ads on screen
 * and the lines printed to the console. Each test's constructor gives it a fresh persistent
 * folder, resets the stubs' static state and loads the scene, so no test sees another's coins or
 * objects. Because this state is static and shared, the assembly attribute runs the tests one at a
 * time. The in-app ad tests also start the local studio server once and route the game's HTTP
 * through it.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test starts the game as the example does, on a fresh persistent folder
public abstract class GameTest {
	protected GameTest() {
		// A new random folder each time, so PlayerPrefs.json and the copied files are absent and
		// the game takes its first-start path.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		// Some tests set NotReachable, and static fields outlive a test, so each test restores the
		// reachable default.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		FB.IsInitialized = FB.IsLoggedIn = false;
		FlurryAndroid.AdsOnScreen.Clear();
		Scene.Load();
	}

	protected static T Find<T>(string name) {
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static MyScreensLoader Screens {
		get { return Find<MyScreensLoader>("GameManager"); }
	}

	/// <summary>
	/// Captures what the action prints through Console, where the stub's Debug.Log, OpenURL and
	/// PlayOneShot write; finally restores the console even when the action throws.
	/// </summary>
	protected static string Printed(Action action) {
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return printed.ToString();
	}
}

public class StartTests : GameTest {
	[Fact]
	public void FirstStartGrantsCoinsOnceAndCopiesOnlyTheQuestionsAgain() {
		string folder = Application.persistentDataPath;
		string[] files = { "libquest.dll", "libgamestate.dll", "libhint.dll" };
		Assert.All(files, file => Assert.True(File.Exists(Path.Combine(folder, file))));
		Assert.Equal(MyGameConstants.COIN_FIRST_TIME, MyPlayerPrefsManager.loadCoin());
		// The connection strings join the persistent folder and the file name with a plain /.
		Assert.Equal("URI=file:" + folder + "/libquest.dll", MyGameConstants.DB_CONNECTION_STRING_FILE_QUESTION);
		Assert.Equal("URI=file:" + folder + "/libgamestate.dll", MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE);
		Assert.Equal("URI=file:" + folder + "/libhint.dll", MyGameConstants.DB_CONNECTION_STRING_FILE_HINT);
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Assert.Equal("English", Localization.language);
		Assert.True(GameObject.Find("StartScreen").activeSelf);

		// A second start on the same folder keeps the saved coins and the two written state files,
		// but copies libquest.dll over again, with the content the assertion expects to be empty.
		MyPlayerPrefsManager.saveCoin(7);
		foreach (string file in files)
			File.WriteAllText(Path.Combine(folder, file), "played");
		Scene.Load();
		Assert.Equal(7, MyPlayerPrefsManager.loadCoin());
		Assert.Equal("", File.ReadAllText(Path.Combine(folder, "libquest.dll")));
		Assert.Equal("played", File.ReadAllText(Path.Combine(folder, "libgamestate.dll")));
		Assert.Equal("played", File.ReadAllText(Path.Combine(folder, "libhint.dll")));
	}

	[Fact]
	public void CategoryNames() {
		Assert.Equal("Category1", MyGameConstants.GetCategoryName(1));
		Assert.Equal("Category2", MyGameConstants.GetCategoryName(2));
		Assert.Equal("Category3", MyGameConstants.GetCategoryName(3));
		// 4, past the three named categories, falls back to No category.
		Assert.Equal("No category", MyGameConstants.GetCategoryName(4));
	}
}

public class FacebookTests : GameTest {
	[Fact]
	public void ShareButtonInitializesLogsInPostsAndGivesCoins() {
		// One tap runs init, log-in and the feed post in a row, because the Facebook stub calls
		// each callback at once.
		GameObject.Find("FacebookShareButton").SendMessage("OnClick");
		Assert.Equal("POST me/feed", FB.LastPostQuery);
		Assert.Equal(MyGameConstants.APP_NAME_DEFAULT, FB.LastPost["name"]);
		Assert.Equal(1250, MyPlayerPrefsManager.loadCoin());
		Assert.Equal("1250", Find<UILabel>("CoinLabel").text);
		Assert.Equal(1, PlayerPrefs.GetInt("IfSharedAppUsingFacebook"));
		Assert.False(Find<UIButton>("FacebookShareButton").isEnabled);
	}

	[Fact]
	public void ScreenshotShareInitializesLogsInAndPostsAPngOfTheScreen() {
		MyFacebookManager facebook = Find<MyFacebookManager>("MyFacebookManager");
		facebook.FacebookAppShareScreenshot();
		Assert.Equal("POST me/photos", FB.LastPostQuery);
		Assert.Equal(MyGameConstants.COIN_FIRST_TIME, MyPlayerPrefsManager.loadCoin());
		// Cleared so that the fields read next come only from the second call.
		FB.LastPost = null;
		facebook.FacebookAppShareScreenshot();
		byte[] png = (byte[])FB.LastPost["image"];
		Assert.Equal("POST me/photos", FB.LastPostQuery);
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
		// The width sits at byte 16: 8 signature bytes, then the IHDR chunk's 4-byte length and
		// 4-byte type; the height follows at 20.
		Assert.Equal(Screen.width, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
		Assert.Equal(Screen.height, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
		Assert.True(FB.LastPost.ContainsKey("message"));
		Assert.Equal(MyGameConstants.COIN_FIRST_TIME, MyPlayerPrefsManager.loadCoin());
	}
}

public class FlurryTests : GameTest {
	private MyFlurryManager Flurry {
		get { return Find<MyFlurryManager>("MyFlurryManager"); }
	}

	[Fact]
	public void BannerShowsAtTheBottomUntilDestroyedAndAnEmptySizeShowsNone() {
		Flurry.ShowBanner(MyBannerSizeEnum.Banner);
		Assert.Equal(FlurryAdPlacement.BannerBottom, FlurryAndroid.AdsOnScreen[MyGameConstants.FLURRY_ID_BANNER]);
		Flurry.DestroyBanner();
		Assert.Empty(FlurryAndroid.AdsOnScreen);
		Flurry.ShowBanner(MyBannerSizeEnum.Empty);
		Assert.Empty(FlurryAndroid.AdsOnScreen);
	}

	[Fact]
	public void FullScreenAdsCloseAndACompletedVideoGivesCoins() {
		// The stub fires the ad's close event inside displayAd itself, and AdsOnScreen is empty
		// afterwards, so the printed Display line is what shows that the interstitial ran.
		string printed = Printed(() => Flurry.ShowInterstitial());
		Assert.Contains("Display " + MyGameConstants.FLURRY_ID_INTERSTITIAL + " FullScreen", printed);
		Flurry.PlayVideo();
		Assert.Empty(FlurryAndroid.AdsOnScreen);
		// 1030 is the total after the video space's completion event; the label shows the same
		// number.
		Assert.Equal(1030, MyPlayerPrefsManager.loadCoin());
		Assert.Equal("1030", Find<UILabel>("CoinLabel").text);
	}

	[Fact]
	public void AdsThatFailGoToTheNextNetworkAndShowNothing() {
		// With no network, the stub's fetch reports a failed receive, and each TryAnother handler
		// logs that flurry failed and that nothing more is tried.
		Application.internetReachability = NetworkReachability.NotReachable;
		string printed = Printed(() => {
			Flurry.ShowBanner(MyBannerSizeEnum.Banner);
			Flurry.ShowInterstitial();
			Flurry.PlayVideo();
		});
		Assert.Contains("ShowBanner_TryAnother flurry", printed);
		Assert.Contains("ShowInterstitial_TryAnother flurry", printed);
		Assert.Contains("ShowVideo_TryAnother flurry", printed);
		Assert.Empty(FlurryAndroid.AdsOnScreen);
		Assert.Equal(MyGameConstants.COIN_FIRST_TIME, MyPlayerPrefsManager.loadCoin());
	}
}

public class HintDialogTests : GameTest {
	[Fact]
	public void OkAnswersTrueCancelAnswersFalseOnceAndBothGoBack() {
		MyHintDialogBoxManager hint = Find<MyHintDialogBoxManager>("HintDialog");
		List<bool> answers = new List<bool>();
		hint.dialogBoxDelegate = answers.Add;
		hint.HintType = MyHintEnum.HINT_SHOW_LETTER;
		hint.TitleText = "Show a letter";
		hint.MessageText = "For 200 coins?";
		Screens.LoadScreen(hint.gameObject);
		// Only the icon for HintType is enabled: in the order solve, show letter, remove letter,
		// SHOW_LETTER is the middle one.
		Assert.Equal(new[] { false, true, false }, new[] { hint.SolveHintIcon.enabled, hint.ShowLetterHintIcon.enabled, hint.RemoveLetterHintIcon.enabled });
		Assert.Equal("Show a letter", Find<UILabel>("Title").text);
		Assert.Equal("For 200 coins?", Find<UILabel>("Message").text);
		Assert.Contains("PlayOneShot click", Printed(() => GameObject.Find("OkButton").SendMessage("OnClick")));
		// This second tap still reaches the OK button, since the stub's SendMessage calls OnClick
		// whatever the dialog's state; the answers at the end show that it added nothing.
		GameObject.Find("OkButton").SendMessage("OnClick");
		Assert.False(hint.gameObject.activeSelf);
		// Both buttons go back, here to the start screen that was active from the start.
		Assert.True(GameObject.Find("StartScreen").activeSelf);

		hint.HintType = MyHintEnum.HINT_REMOVE_LETTER;
		Screens.LoadScreen(hint.gameObject);
		Assert.Equal(new[] { false, false, true }, new[] { hint.SolveHintIcon.enabled, hint.ShowLetterHintIcon.enabled, hint.RemoveLetterHintIcon.enabled });
		GameObject.Find("CancelButton").SendMessage("OnClick");
		// The same for cancel, so the list ends as one true from OK and one false from cancel.
		GameObject.Find("CancelButton").SendMessage("OnClick");
		Assert.Equal(new List<bool> { true, false }, answers);
		Assert.True(GameObject.Find("StartScreen").activeSelf);
	}
}

public class InAppAdTests : GameTest {
	/// <summary>
	/// A static initializer, so the server starts once for all tests of this class.
	/// </summary>
	private static int port = StartStudioServer();

	private static int StartStudioServer() {
		// Port 0 lets the system pick a free port; the listener is stopped so that the server can
		// bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		new Thread(() => StudioServer.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
		// Waits until the server accepts a connection, up to 100 tries 100 ms apart, about 10
		// seconds; after that the port is returned anyway.
		for (int tries = 0; tries < 100; tries++) {
			try {
				new TcpClient("127.0.0.1", port).Dispose();
				break;
			} catch (SocketException) {
				Thread.Sleep(100);
			}
		}
		return port;
	}

	private static GameObject InAppAdScreen {
		get { return GameObject.Find("InAppAdScreen"); }
	}

	private static Transform Grid {
		get { return GameObject.Find("/UI Root/Camera/InAppAdScreen/Scrollview/Grid").transform; }
	}

	[Fact]
	public void ListsTheServersAppsKeepsTheirIconsAndOpensATappedOne() {
		// Sends the game's HTTP requests through the local server, whatever host their URLs name.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		// Loading, leaving and loading again must still give 3 rows, so a second visit does not
		// add the list twice.
		Screens.LoadScreen(InAppAdScreen);
		Screens.GoBack();
		Screens.LoadScreen(InAppAdScreen);
		Assert.Equal(3, Grid.childCount);
		GameObject second = Grid.GetChild(1).gameObject;
		UILabel[] labels = second.GetComponentsInChildren<UILabel>();
		Assert.Equal("7001", second.name);
		// The labels come back depth first, in the order Scene.Load added them to the row
		// template: Order, Name, Description.
		Assert.Equal(new[] { "2", "Flag Quiz", "Which country\nflies this flag?" }, labels.Select(label => label.text));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "flags.png")));
		// With the icon renamed to a file that was never fetched, the tap below still opens the
		// app's market URL.
		second.GetComponent<MyInAppAdButtonManager>().appIcon = "missing.png";
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "missing.png")));
		string printed = Printed(() => second.SendMessage("OnClick"));
		Assert.Contains("PlayOneShot click", printed);
		Assert.Contains("OpenURL market://details?id=example.flags", printed);
		GameObject.Find("BackButton").SendMessage("OnClick");
		Assert.True(GameObject.Find("StartScreen").activeSelf);
	}

	[Fact]
	public void WithoutAConnectionOrAServerTheVerifyInternetLabelShows() {
		Application.internetReachability = NetworkReachability.NotReachable;
		Screens.LoadScreen(InAppAdScreen);
		Assert.True(GameObject.Find("VerifyInternetLabel").activeSelf);
		Assert.False(GameObject.Find("LoadingLabel").activeSelf);

		Screens.GoBack();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Port 1 on the loopback normally has no listener, so the request fails even though the
		// network is marked reachable.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
		Screens.LoadScreen(InAppAdScreen);
		Assert.True(GameObject.Find("VerifyInternetLabel").activeSelf);
		Assert.False(GameObject.Find("LoadingLabel").activeSelf);
		Assert.Equal(0, Grid.childCount);
	}
}
