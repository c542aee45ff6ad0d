/*
 * Sets up the app when the scene starts. It grants the first-run coins once, builds the three
 * database connection strings, and copies the database files from streaming assets into persistent
 * storage. It then fixes the language to the default and hands control to MyScreensLoader to show
 * the interface. The question file is overwritten on every start, while the game state and hint
 * files are copied only when absent, so saved progress is kept.
 */
using UnityEngine;
using System.IO;

[RequireComponent(typeof (MyScreensLoader))]
public class MyGameManager : MonoBehaviour {
	
	public MyGameManager(){}
	
	void Start () {
		// The first-time marker reads 0 until it is set to 1 here, so the starting coins are
		// granted only once.
		if(MyPlayerPrefsManager.loadZeroIfFirstTime()==0){
			MyPlayerPrefsManager.saveCoin(MyGameConstants.COIN_FIRST_TIME);
			MyPlayerPrefsManager.saveZeroIfFirstTime(1);
		}
			
		
		// These strings must be set before StartInterface runs, because the static fields are null
		// until now.
		MyGameConstants.DB_CONNECTION_STRING_FILE_QUESTION = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_QUESTION_NAME;
		MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_GAMESTATE_NAME;
		MyGameConstants.DB_CONNECTION_STRING_FILE_HINT = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_HINT_NAME;


		CopyFile (MyGameConstants.FILE_QUESTION_NAME);
		CopyFileIfNoFile (MyGameConstants.FILE_GAMESTATE_NAME);
		CopyFileIfNoFile (MyGameConstants.FILE_HINT_NAME);


		Localization.language = MyGameConstants.DEFAULT_LANGUAGE;
		MyPlayerPrefsManager.saveLanguage(MyGameConstants.DEFAULT_LANGUAGE);
			
		
		Debug.Log ("MyGameManager. End SetLanguage. Time:" + Time.realtimeSinceStartup);
		


		Debug.Log ("MyGameManager. Start StartInterface. Time:" + Time.realtimeSinceStartup);
		GameObject.Find("GameManager").GetComponent<MyScreensLoader>().StartInterface();
		Debug.Log ("MyGameManager. End StartInterface. Time:" + Time.realtimeSinceStartup);
		
		
	}
		
	public void CopyFileIfNoFile(string filename)
	{
		string path = Application.persistentDataPath + "/" + filename;
		
		if (!File.Exists(path))
		{
			WWW www = new WWW(Application.streamingAssetsPath + "/" + filename );
			
			//WebPlayer does not support streaming asset
			while (!www.isDone) { } // Wait for download to complete
			
			File.WriteAllBytes(path, www.bytes);
		}
	}

	public void CopyFile(string filename)
	{
		string path = Application.persistentDataPath + "/" + filename;
		
		WWW www = new WWW(Application.streamingAssetsPath + "/" + filename );
			
		//WebPlayer does not support streaming asset
		while (!www.isDone) { } // Wait for download to complete
			
		File.WriteAllBytes(path, www.bytes);
		
		
	}
}
