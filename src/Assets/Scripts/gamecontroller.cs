/*
 * Spawns enemies on a timer and hands out hammers and powerups. Start backdates the clock by
 * spawntime so the first enemy comes as soon as time passes the start, and it places one hammer.
 * Each spawn sizes the enemy by the hero's score tier and writes target, ranges, speed, drag and
 * this controller into the badguy on its "root" child.
 */
using UnityEngine;
public class gamecontroller : MonoBehaviour {

	public AudioClip sndhaha;
	public GameObject hero;
	public GameObject enemy;
	public GameObject prefabhammer;
	public GameObject[] powerups;
	public float spawntime;
	float clock;
	// Use this for initialization
	void Start () {
		clock=Time.time;
		clock-=spawntime;
		Vector3 pos;
		
		// The integer overload of Random.Range excludes its maximum, so positions fall in -19..18.
		pos.x=Random.Range(-19,19);
		pos.z=Random.Range(-19,19);
		pos.y=1.0F;
		MakeHammer(pos);
	}
	/// <summary>
	/// These three tables are indexed by tier, so they need at least as many entries as magros.
	/// </summary>
	static float[] mspeeds={10,20,30,40,50};
	static float[] mreaches={2,4,6,8,10};
	static float[] magros ={10,20,30,40,50};
	// Update is called once per frame
	void Update () {
		float now = Time.time;
		if(now-clock > spawntime){
			clock=now;
			GameObject go;
			Vector3 pos;
			
			pos.x=Random.Range(-19,19);
			pos.z=Random.Range(-19,19);
			pos.y=Random.Range(1,4);
			AudioSource.PlayClipAtPoint(sndhaha, pos);
			go = (GameObject) Instantiate(enemy,pos,transform.rotation);
			badguy bg=go.transform.FindChild("root").gameObject.GetComponent<badguy>();
			bg.target=hero;
			// Score 12 gives tier 2: scale 1.4, agro 30, reach 6, speed 30. Tiers above 4 are
			// capped at the last entry.
			int tier = hero.GetComponent<mainguy>().GetScore()/5;
			if(tier>=magros.Length){
				tier=magros.Length-1;
			}
			Vector3 enemy_scale =go.transform.localScale;
			go.transform.localScale=enemy_scale*(1+0.2F*tier);
			bg.agro=magros[tier];
			bg.reach=mreaches[tier];
			bg.speed=mspeeds[tier];
			bg.fakedrag =0.9F;
			bg.controller=this;
		}
	}
	public void SpawnPowerup(Vector3 position){
		// The max is exclusive, so any index is valid when the array is not empty.
		int powerupid=Random.Range(0,powerups.Length);
		GameObject drop = (GameObject) Instantiate(powerups[powerupid],position,transform.rotation);
		pickup pick =drop.GetComponent<pickup>();
		pick.lifetime=10;
	}
	public void MakeHammer(Vector3 position){
		position.y=1.0F;
		Instantiate(prefabhammer,position,transform.rotation);

	}
}
