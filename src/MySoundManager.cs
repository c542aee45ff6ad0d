/*
 * Plays ClickSound once on the AudioSource that RequireComponent adds beside it.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class MySoundManager : MonoBehaviour {
	public AudioClip ClickSound;

	public void PlaySoundClick(){
		gameObject.GetComponent<AudioSource>().PlayOneShot(ClickSound);
	}
}
