// Stand-in for Facebook's SDK for Unity: a sign-in service is not rebuilt here. Log-in always
// succeeds; what is posted is printed and kept in LastPost, where a test can read it.
using System.Collections.Generic;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult { }

public static class FB {
	public static bool IsInitialized;
	public static bool IsLoggedIn;
	public static string LastPostQuery;
	public static Dictionary<string, object> LastPost;

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse) {
		IsInitialized = true;
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback) {
		IsLoggedIn = true;
		callback(new FBResult());
	}

	public static void Feed(string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", FacebookDelegate callback = null) {
		WWWForm form = new WWWForm();
		form.AddField("link", link);
		form.AddField("name", linkName);
		form.AddField("caption", linkCaption);
		form.AddField("description", linkDescription);
		// Unlike the SDK's FB.Feed, which opens a share dialog for the player, this stub posts the
		// fields to me/feed at once, with no dialog.
		API("me/feed", Facebook.HttpMethod.POST, callback, form);
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData) {
		Debug.Log("FB. " + method + " " + query);
		foreach (KeyValuePair<string, object> field in formData.fields) {
			byte[] data = field.Value as byte[];
			Debug.Log("FB.   " + field.Key + ": " + (data != null ? data.Length + " bytes" : field.Value));
		}
		LastPostQuery = method + " " + query;
		LastPost = formData.fields;
		if (callback != null)
			callback(new FBResult());
	}
}

namespace Facebook {
	public enum HttpMethod { POST }
}
