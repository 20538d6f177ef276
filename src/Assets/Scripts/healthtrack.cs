using UnityEngine;
using UnityEngine.UI;
public class healthtrack : MonoBehaviour {
	public GameObject player;
	public Sprite[] images;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Image uiimg =gameObject.GetComponent<Image>();
		// images needs an entry for every value from 0 to maxhits, because GetHitpoints never
		// returns below 0.
		uiimg.sprite=images[player.GetComponent<mainguy>().GetHitpoints()];
	}
}
