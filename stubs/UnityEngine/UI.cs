// Stand-in of the Unity engine for running the game's scripts: the UI's image and text.
namespace UnityEngine.UI;

public class Image : Component {
	public Sprite sprite;
}

public class Text : Component {
	public string text;
	/// <summary>
	/// Does nothing here; in Unity it marks the graphic for rebuild.
	/// </summary>
	public void SetAllDirty() { }
}
