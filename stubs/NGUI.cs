// Stand-in for NGUI, the screens' library, which can't be had here: a small working replacement with
// only the members that the game's scripts call. The engine's input sends OnClick to a tapped object.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISprite : MonoBehaviour { }

public class UITexture : MonoBehaviour {
	public Texture2D mainTexture;
}

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
}

public class UIScrollBar : MonoBehaviour {
	public float value;
}

public class UIGrid : MonoBehaviour {
	public float cellHeight = 200;

	// lays the children out in a column, in order
	public void Reposition() {
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(0, -i * cellHeight, 0);
	}
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick() {
		if (onClick != null)
			onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

public static class NGUITools {
	// clones the prefab under the parent, as Instantiate does
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		return prefab.Clone(parent.transform);
	}

	public static void Destroy(UnityEngine.Object obj) {
		GameObject go = (GameObject)obj;
		go.transform.parent = null;
		go.Destroy();
	}
}

// Resources/Localization.txt: a "KEY,English" header, then a row per key
public static class Localization {
	private static string _language;
	private static Dictionary<string, string> words = new Dictionary<string, string>();

	public static string language {
		get { return _language; }
		set {
			_language = value;
			string[] rows = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization.txt"));
			int column = System.Array.IndexOf(rows[0].Split(','), value);
			words.Clear();
			foreach (string row in rows) {
				string[] cells = row.Split(',');
				words[cells[0]] = cells[column];
			}
		}
	}

	public static string Get(string key) {
		string value;
		return words.TryGetValue(key, out value) ? value : key;
	}
}
