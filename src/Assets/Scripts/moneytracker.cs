using UnityEngine;
using UnityEngine.UI;
public class moneytracker : MonoBehaviour {
	public GameObject player;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Text uitxt =gameObject.GetComponent<Text>();
		int ps = player.GetComponent<mainguy>().GetScore();
		// A score of zero or less shows nothing; otherwise the pound sign and the count, for
		// example £3.
		if(ps>0){
			uitxt.text="£"+ps;
		}else{
			uitxt.text=string.Empty;
		}
		uitxt.SetAllDirty();
	}
}
