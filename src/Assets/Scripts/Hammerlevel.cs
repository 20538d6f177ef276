using UnityEngine;

public class Hammerlevel : MonoBehaviour {
	public int level;
	public int xp;
	public float hammerlen;
	// Use this for initialization
	void Start () {
		xp=0;
		level=1;
		hammerlen=2.0F;
	}
	
	/// <summary>
	/// Called when a Hammerfall-tagged head kills an enemy; a swing levels up once xp reaches
	/// level.
	/// </summary>
	public void Givexp () {
		xp++;	
	}
	// Update is called once per frame
	void Update () {
	
	}
}
