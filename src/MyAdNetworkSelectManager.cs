using UnityEngine;

public class MyAdNetworkSelectManager : MonoBehaviour {

	//Flurry is the only ad network: after it fails, none is left to try
	public void ShowBanner_TryAnother(string failedAdNetwork){
		Debug.Log("MyAdNetworkSelectManager. ShowBanner_TryAnother " + failedAdNetwork + ": no other ad network, the banner stays hidden");
	}

	public void ShowInterstitial_TryAnother(string failedAdNetwork){
		Debug.Log("MyAdNetworkSelectManager. ShowInterstitial_TryAnother " + failedAdNetwork + ": no other ad network, the interstitial stays hidden");
	}
}
