/*
 * Fills the in-app ad screen with app entries fetched from the server each time the screen is
 * enabled. OnEnable clears the old buttons. If a network is reachable, it posts the platform and
 * language and waits for the reply; otherwise it shows the check-connection label. The reply is a
 * list split on '|' and read in groups of four, and each group becomes a button whose click opens
 * its URL. Resuming from pause stops any pending load and reruns OnEnable.
 */
using UnityEngine;
using System.Collections;

public class MyInAppAdManager : MonoBehaviour 
{

	public GameObject LblAdOrder_Prefab;
	public GameObject lbl_verifyInternet;
	public GameObject lbl_loading;
	public GameObject BackButton;
	
	void Awake (){
		if(BackButton!=null){
			UIEventListener.Get(BackButton).onClick = this.BackButtonOnClick;
		}
	}
	
	void OnEnable()
	{
		DestroyInAppAdButtons();
		
		if(IsThereInternetConnection()){
			lbl_verifyInternet.SetActive(false);
			lbl_loading.SetActive(true);
			StartCoroutine(loadAdsNew());
		}else{
			lbl_verifyInternet.SetActive(true);
			lbl_loading.SetActive(false);
		}
	}	

	void OnApplicationPause (bool pause)
	{
		if(!pause){
			// Stopping first keeps an unfinished load from adding a second set of buttons after
			// the refresh.
			StopAllCoroutines();
			OnEnable();
		}
	}
	
	private void DestroyInAppAdButtons(){
		GameObject gameGridScrollView= GameObject.Find ("/UI Root/Camera/InAppAdScreen/Scrollview/Grid");
		
		// Removes every existing ad button before Reposition, so the grid is rebuilt from scratch.
		while(gameGridScrollView.transform.childCount > 0){
			NGUITools.Destroy (gameGridScrollView.transform.GetChild(0).gameObject);
		}
		
		gameGridScrollView.GetComponent<UIGrid>().Reposition();
		
	}
	
	void BackButtonOnClick (GameObject receivedObj)
	{
		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();
		GameObject.Find("GameManager").GetComponent<MyScreensLoader>().GoBack();
	}
	
	
	
	IEnumerator loadAdsNew() { 
		WWWForm form = new WWWForm();
	    form.AddField("platform", MyGameConstants.IN_APP_AD_PLATFORM );
		form.AddField("language", Localization.language);
		WWW InAppAdData = new WWW(MyGameConstants.IN_APP_AD_URL , form); 
		yield return InAppAdData;
		
		lbl_loading.SetActive(false);
	    if (InAppAdData.error != null) {
	        Debug.Log(InAppAdData.error);
			lbl_verifyInternet.SetActive(true);
	    }else {
	        showAd(InAppAdData.text);
	    }
	}
	
	private void showAd(string adString)
	{
		GameObject gameGridScrollView= GameObject.Find ("/UI Root/Camera/InAppAdScreen/Scrollview/Grid");
		
		string[] receivedData = adString.Split ('|'); 
		// Integer division drops an incomplete trailing group. For example, 9 fields give 2 ads
		// and the ninth field is ignored, and an empty reply gives one empty field and 0 ads.
		int numOfAds =  receivedData.Length/4;
		
		for (int adId=0 ; adId < numOfAds ; ++adId){
			GameObject AdButton = NGUITools.AddChild(gameGridScrollView, LblAdOrder_Prefab);
			AdButton.name = (MyGameConstants.PREFIX_IP_APP_AD_ID + adId).ToString();
			
			MyInAppAdButtonManager adButtonManager = AdButton.GetComponent<MyInAppAdButtonManager>();
			adButtonManager.appOrder = (adId+1).ToString();
			adButtonManager.appName = receivedData[4*adId];
			// HTML line-break tags in the description are turned into newlines for the label.
			adButtonManager.appDescription = receivedData[4*adId+1].Replace ("<br>","\n");
			adButtonManager.appIcon = receivedData[4*adId+2];
			adButtonManager.appURL = receivedData[4*adId+3]; 
			
			UIEventListener.Get(AdButton).onClick = this.AdButtonOnClick;
		}
		
		
		gameGridScrollView.GetComponent<UIGrid>().Reposition();
		
		GameObject scrollView= GameObject.Find ("/UI Root/Camera/InAppAdScreen/Scrollview");
		// Resets the scroll bar to the start of the newly built list.
		scrollView.GetComponent<UIScrollBar>().value = 0;
	}
	
	void AdButtonOnClick (GameObject ReceivedGO)
	{
		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();
		
		Application.OpenURL(ReceivedGO.GetComponent<MyInAppAdButtonManager>().appURL);  
	}
	
	//Internet Connection verify
	private bool IsThereInternetConnection(){
		if(Application.internetReachability != NetworkReachability.NotReachable){
			return true;
		}else{
			return false;
		}
	}
	
}
