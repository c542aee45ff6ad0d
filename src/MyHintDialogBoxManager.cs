/*
 * Controls a hint confirmation dialog. Setting HintType shows one of three hint icons, and setting
 * TitleText or MessageText updates the matching label. Ok and Cancel both play a click, go back
 * one screen through MyScreensLoader, and then report true or false to dialogBoxDelegate, which
 * the caller assigns.
 */
using UnityEngine;

public class MyHintDialogBoxManager : MonoBehaviour {

	public UISprite SolveHintIcon;
	public UISprite ShowLetterHintIcon;
	public UISprite RemoveLetterHintIcon;
	private MyHintEnum _HintType;

	public GameObject OkButton;
	public GameObject CancelButton;

	public UILabel UILabelTitle;
	private string _TitleText;
	
	public UILabel UILabelMessage;
	private string _MessageText;
	
	/// <summary>
	/// True from Awake until OnEnable, and set again by the first click, so only one button press
	/// is handled each time the dialog is enabled.
	/// </summary>
	private bool clickDisabled;

	public MyHintEnum HintType
	{
		get { return _HintType; }
		set { 
			_HintType = value; 
			// A HintType value outside the three cases leaves every icon as it was.
			switch(_HintType){
			case MyHintEnum.HINT_SOLVE_QUESTION:
				SolveHintIcon.enabled=true;
				ShowLetterHintIcon.enabled=false;
				RemoveLetterHintIcon.enabled=false;
				break;
			case MyHintEnum.HINT_SHOW_LETTER:
				SolveHintIcon.enabled=false;
				ShowLetterHintIcon.enabled=true;
				RemoveLetterHintIcon.enabled=false;
				break;
			case MyHintEnum.HINT_REMOVE_LETTER:
				SolveHintIcon.enabled=false;
				ShowLetterHintIcon.enabled=false;
				RemoveLetterHintIcon.enabled=true;
				break;
			}
		}
	}
		
	public string TitleText
	{
		get { return _TitleText; }
		set { 
			_TitleText = value; 
			UILabelTitle.text = _TitleText;
		}
	}

	public string MessageText
	{
		get { return _MessageText; }
		set { 
			_MessageText = value; 
			UILabelMessage.text = _MessageText;
		}
	}

	public delegate void DialogBoxResultDelegate(bool response);
	public DialogBoxResultDelegate dialogBoxDelegate;

	void Awake (){
		clickDisabled = true;
		if(OkButton!=null){
			UIEventListener.Get(OkButton).onClick = this.OkButtonOnClick;
		}
		if(CancelButton!=null){
			UIEventListener.Get(CancelButton).onClick = this.CancelButtonOnClick;
		}

	}

	void OnEnable(){
		clickDisabled = false;
	}

	void OkButtonOnClick(GameObject go){
		if (clickDisabled) {
			return;
		}
		clickDisabled = true;
		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();
		// Navigation happens before the delegate is called. A null delegate simply means no result
		// is reported.
		GameObject.Find ("GameManager").GetComponent<MyScreensLoader> ().GoBack ();
		
		if (dialogBoxDelegate != null)
			dialogBoxDelegate (true);

	}
	
	void CancelButtonOnClick(GameObject go){
		if (clickDisabled) {
			return;
		}
		clickDisabled = true;

		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();
		GameObject.Find ("GameManager").GetComponent<MyScreensLoader> ().GoBack ();
		
		if (dialogBoxDelegate != null)
			dialogBoxDelegate (false);
	}
}
