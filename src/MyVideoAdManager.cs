using UnityEngine;

public class MyVideoAdManager : MonoBehaviour {
	public UILabel TopBarCoinLabel;

	//Flurry is the only ad network: after it fails, none is left to try
	public void ShowVideo_TryAnother(string failedAdNetwork){
		Debug.Log("MyVideoAdManager. ShowVideo_TryAnother " + failedAdNetwork + ": no other ad network, the video stays hidden");
	}

	public void giveCoinsForPlayingVideo(){
		int currentCoins = MyPlayerPrefsManager.loadCoin ();
		MyPlayerPrefsManager.saveCoin (currentCoins + MyGameConstants.COIN_WATCH_VIDEO);

		if(TopBarCoinLabel!=null && TopBarCoinLabel.enabled)
			TopBarCoinLabel.text = (currentCoins + MyGameConstants.COIN_WATCH_VIDEO).ToString();
	}
}
