/*
 * Drives one enemy body through physics. FixedUpdate counts the attack cooldown down, damps
 * sideways speed while the enemy is idle, lunges at the target inside reach and steers toward it
 * inside agro range. Any collision ends a lunge. A hit from an object tagged "Hammerfall" kills
 * the enemy, asks the controller for a powerup and gives the hammer xp. Striking the target calls
 * its GetHit and throws this body back into a retreat. LateUpdate keeps the puppet half a unit
 * above the body.
 */
using UnityEngine;

public class badguy : MonoBehaviour {
	public GameObject puppet;
	public float fakedrag,agro,reach,speed;
	public GameObject target;
	/// <summary>
	/// attacking is set by a lunge and cleared by any collision; retreating is set after striking
	/// the target and cleared by a contact once the cooldown has run out.
	/// </summary>
	bool attacking,retreating;
	public AudioClip sndouch;
	public AudioClip sndatttack;
	public AudioClip sndhit;
	public gamecontroller controller;

	public float attackcooldown;
	// Use this for initialization
	void Start () {
		attacking=retreating=false;	
		attackcooldown=0;
	}
	
	void LateUpdate(){
		Vector3 puppetpos=transform.position;
		puppetpos.y+=0.5F;
		puppet.transform.position=puppetpos;
	}
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionStay(Collision col){
		if(attackcooldown<=0){
			retreating=false;
		}
	}
	void OnCollisionEnter(Collision col){
		attacking=false;
		if(col.collider.gameObject.tag == "Hammerfall"){
			AudioSource.PlayClipAtPoint(sndouch, transform.position);
			controller.SpawnPowerup(transform.position);
			transform.parent.gameObject.SetActive(false);
			Destroy(transform.parent.gameObject);
			// The collider's parent must carry a Hammerlevel component, or this call fails.
			col.collider.gameObject.transform.parent.gameObject.GetComponent<Hammerlevel>().Givexp();
		}else if(col.collider.gameObject == target){
			AudioSource.PlayClipAtPoint(sndhit, transform.position);

			target.GetComponent<mainguy>().GetHit();
			Rigidbody body = GetComponent<Rigidbody>();
			// Bounce velocity keeps the impact direction at length reach, then sets its height to
			// reach as well.
			Vector3 force = col.relativeVelocity.normalized;
			force *= reach;
			force.y=reach;
			body.velocity =force;
			retreating=true;

		}else{
			if(attackcooldown<=0){
					retreating=false;
			}
		}
	}
	void FixedUpdate(){
		// The cooldown is frozen for the whole lunge and only starts to tick once a collision
		// clears attacking.
		if(!attacking && attackcooldown>0){
			attackcooldown-=Time.fixedDeltaTime;
		}
		Rigidbody body = GetComponent<Rigidbody>();
		if(!(attacking || retreating)){
			Vector3 v = body.velocity;
			v.x*=fakedrag;
			v.z*=fakedrag;
			body.velocity=v;
		}
		Vector3 vec = target.transform.position - transform.position;
		float dist = vec.magnitude;
		if(dist<reach && ! (attacking|| retreating) && attackcooldown<=0){
			// With the target 3 units straight ahead, vec (0,0,3) becomes (0,0,180), and the lift
			// adds 3*20, giving a force of (0,60,180).
			vec*=60;
			vec.y+=dist*20;
			body.AddForce(vec);
			AudioSource.PlayClipAtPoint(sndatttack, transform.position);
			attacking=true;
			Debug.Log("attack"+vec);
			attackcooldown=1;
		}else if(dist<agro && !(attacking|| retreating)){
			vec.y=0;
			vec.Normalize();
			body.AddForce(vec*speed);
		}
	}
}
