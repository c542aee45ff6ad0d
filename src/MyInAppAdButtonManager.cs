/*
 * Backs one entry in the in-app app list. Setting the order, name or description writes to the
 * first, second or third child UILabel by index, and setting the icon starts a coroutine that
 * loads the image. The URL setter only stores the value, which the click handler reads later.
 */
using UnityEngine;
using System.Collections;

public class MyInAppAdButtonManager : MonoBehaviour 
{
	private string _order;
	private string _icon;
	private string _name;
	private string _description;
	private string _url;
	
	public string appOrder
	{
		get { return _order; }
		set { 
			_order = value; 
			// Needs at least three UILabel children, returned in the order order, name,
			// description. With fewer labels, the indexing throws.
			gameObject.GetComponentsInChildren<UILabel>()[0].text = _order;
		}
	}
	
	public string appIcon
	{
		get { return _icon; }
		set { 
			_icon = value; 
			StartCoroutine(ChangeIcon());
		}
	}
	
	public string appName
	{
		get { return _name; }
		set { 
			_name = value; 
			gameObject.GetComponentsInChildren<UILabel>()[1].text = _name;
		}
	}
	
	public string appDescription
	{
		get { return _description; }
		set { 
			_description = value; 
			gameObject.GetComponentsInChildren<UILabel>()[2].text= _description;
		}
	}	
	
	public string appURL
	{
		get { return _url; }
		set { 
			_url = value; 
		}
	}
	
	IEnumerator ChangeIcon() {
				string localFilePath = Application.persistentDataPath + "/" + _icon;
				// Icons are cached under the persistent data path by file name. A cached file is
				// loaded locally. Otherwise the icon is fetched from the server and written to the
				// cache only when the download reports no error.
				if(System.IO.File.Exists (localFilePath)){
					//local file exists
					WWW www = new WWW("file:///" + Application.persistentDataPath  + "/" + _icon);
					yield return www;
					UITexture texture_icon = gameObject.GetComponentInChildren<UITexture>();
					texture_icon.mainTexture = www.texture;
				}else{
					string iconURL = "http://studio.example/icons/" + _icon;
					WWW www = new WWW(iconURL);
					
					yield return www;
					UITexture texture_icon = gameObject.GetComponentInChildren<UITexture>();
					texture_icon.mainTexture = www.texture;
					if (www.error == null)
						System.IO.File.WriteAllBytes(localFilePath, www.bytes);
				}
				
				yield return null;
		}
}
