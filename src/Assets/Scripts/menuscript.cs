using UnityEngine;

public class menuscript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Space loads the scene named "ingame", which must exist in the build.
		if (Input.GetKeyDown (KeyCode.Space)){
			Application.LoadLevel("ingame");
		}
	}
}
