/*
 * Keeps the shown screens as a stack: LoadScreen hides the top one and pushes the new one, and
 * GoBack pops and reshows the one beneath, so GoBack needs at least two loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyScreensLoader : MonoBehaviour {
	public GameObject StartScreen;
	private Stack<GameObject> shownScreens = new Stack<GameObject>();

	public void StartInterface(){
		LoadScreen(StartScreen);
	}

	public void LoadScreen(GameObject screen){
		if(shownScreens.Count > 0)
			shownScreens.Peek().SetActive(false);
		shownScreens.Push(screen);
		screen.SetActive(true);
	}

	public void GoBack(){
		shownScreens.Pop().SetActive(false);
		shownScreens.Peek().SetActive(true);
	}
}
