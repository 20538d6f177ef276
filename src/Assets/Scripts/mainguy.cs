/*
 * Player controller. Update handles the keys for jump, grab, swing and drop, and the death
 * countdown. FixedUpdate pushes the body relative to the camera or freezes it during a swing.
 * LateUpdate animates the swing, tethers the player to a held hammer, poses the puppet and keeps
 * the camera in a ring with shake. The hammer field and its Hammerlevel (level, xp, hammerlen) are
 * the state all three share. Collisions and triggers count ground contacts, track a handle within
 * reach and collect pickups.
 */
using UnityEngine;
public class mainguy : MonoBehaviour {

	public float speed;
	public float jumpforce,fakedrag;

	public gamecontroller controller;
	public GameObject puppet;
	GameObject hammer;
	public Camera frameOfReference;
	/// <summary>
	/// Counts current ground contacts and is clamped at zero on exit; jumping resets it.
	/// </summary>
	int onground;
	GameObject handletrig;
	bool isSwinging,isDinging,isDead;
	/// <summary>
	/// Swing angles in degrees: swingup runs 0 to 90 while raising, then swingdown runs up to 90
	/// while falling.
	/// </summary>
	float swingup,swingdown;
	float deathcounter;
	Vector3 swingstart;
	public float nearpoint,farpoint;
	public float shake;
	public int hitpoints,maxhits;
	public int score;
	public AudioClip sndhammerhit,sndded,sndarg,sndding,snddrop,sndmoney,sndouch,sndlevelup;
	// Use this for initialization
	void Start () {
		onground=0;
		handletrig=null;
		hammer=null;
		isSwinging=false;
		swingup=swingdown=0;
		shake=0;
		
	}
	void LateUpdate(){
		Vector3 newpos=transform.position;
		Vector3 velocity =GetComponent<Rigidbody>().velocity;
		float swingvar=0;
		if(hammer!=null){
			Hammerlevel hl = hammer.GetComponent<Hammerlevel>();
			if(isSwinging ){
				Vector3 pivot = newpos;
				pivot.y+=0.5F;
				if(isDinging){
					if(Time.timeScale>0.2){
						Time.timeScale-=0.05F;
					}
				}
				
				if(swingup < 90){
					// The raise eases out: at 0 degrees the step is 9*dt*120/sqrt(level), and near
					// the top it shrinks to the 0.5 floor.
					float capvar = (90-swingup)/10;
					if(capvar < 0.5F){
						capvar=0.5F;
					}
					swingup+=capvar*Time.deltaTime*120 / Mathf.Sqrt(hl.level);
					if(swingup >=90){
						// The fall adds half of swingdown each frame, so it would stay at zero
						// without this seed of 1.
						swingdown++;
						if(isDinging){
							Transform head = hammer.transform.FindChild("Head");
							Transform handle = hammer.transform.FindChild("Handle");
							Vector3 scale= head.transform.localScale;
							Vector3 handlepos=handle.localPosition;
							// Uses the level before the increment: level 2 gives head width 2.8,
							// hammerlen 2.4 and handle z -1.9.
							float s =2+0.2F*hl.level*hl.level;
							scale.x=scale.z=s;
							head.transform.localScale=scale;
							
							hl.hammerlen=scale.x/2+1;
							handlepos.z=0.5F-hl.hammerlen;
							handle.localPosition=handlepos;
							hl.xp=0;
							hl.level++;
							AudioSource.PlayClipAtPoint(sndding,frameOfReference.transform.position);
						}
					}else if(swingup>80 && isDinging){
						Transform head = hammer.transform.FindChild("Head");
						Transform handle = hammer.transform.FindChild("Handle");
						Vector3 scale= head.transform.localScale;
						Vector3 handlepos=handle.localPosition;
						// Between 80 and 90 degrees v climbs from level-1 to level, so the head
						// grows smoothly into the size the level-up step sets at 90.
						float v =hl.level-1+(swingup-80)/10;
						float s =2+0.2F*v*v;
						scale.x=scale.z=s;
						head.transform.localScale=scale;
						hl.hammerlen=scale.x/2+1;
						handlepos.z=0.5F-hl.hammerlen;
						handle.localPosition=handlepos;
					}
					swingvar = swingup/90;
					Quaternion lo = Quaternion.LookRotation(swingstart);
					lo=Quaternion.AngleAxis(swingup,Vector3.Cross(swingstart,Vector3.up)) *lo;
					hammer.transform.localRotation=lo;
					hammer.transform.position=Vector3.zero;
					hammer.transform.position=pivot + hammer.transform.TransformDirection(0.0F,0.0F,hl.hammerlen);
				}else if(swingdown < 90){
					// badguy kills enemies only while the head carries this tag; the final phase
					// restores "Hammerhead".
					hammer.transform.FindChild("Head").gameObject.tag = "Hammerfall";
					// Geometric growth: each frame adds half the current angle, scaled by frame
					// time and level, so the fall speeds up until it is clamped at 90.
					swingdown+=swingdown/2*Time.deltaTime*120 / Mathf.Sqrt(hl.level);
					if(swingdown>90){
						swingdown=90;
					}
					swingvar = 1-swingdown/90;
					Quaternion lo = Quaternion.LookRotation(swingstart);
					lo=Quaternion.AngleAxis(swingdown+90,Vector3.Cross(swingstart,Vector3.up)) *lo;
					hammer.transform.localRotation=lo;
					hammer.transform.position=Vector3.zero;
					hammer.transform.position=pivot + hammer.transform.TransformDirection(0.0F,0.0F,hl.hammerlen);
				}else{
					hammer.transform.FindChild("Head").gameObject.tag = "Hammerhead";
					Quaternion lo = Quaternion.LookRotation(swingstart);
					lo=Quaternion.AngleAxis(180,Vector3.Cross(swingstart,Vector3.up)) *lo;
					hammer.transform.localRotation=lo;
					hammer.transform.position=Vector3.zero;
					hammer.transform.position=pivot + hammer.transform.TransformDirection(0.0F,0.0F,hl.hammerlen);
					isSwinging=false;
					// Camera shake starts at the hammer level and decays in the camera step below.
					shake=hl.level;
					isDinging=false;
					Time.timeScale=1;
					AudioSource.PlayClipAtPoint(sndhammerhit, hammer.transform.position);
					
					Debug.Log("Hammerxp: "+hl.xp);
					
				}
			}else{
				// A held hammer acts as an anchor. If the player is farther than hammerlen on the
				// ground plane, the hammer is dragged toward them by at most 10/level*dt. This is
				// integer division, so level 3 gives 3 and level 11 gives 0. The player is then
				// placed exactly hammerlen from it.
				Vector3 handlepos	=hammer.transform.position;
				Vector3 imagin = handlepos-newpos;
				imagin.y=0;
				Vector2 offset;
				offset.x=imagin.x;
				offset.y=imagin.z;
				if(offset.magnitude > hl.hammerlen){
					float capper = offset.magnitude -hl.hammerlen;
					float speedcap = 10/hl.level*Time.deltaTime;
					if(capper>speedcap){
						capper = speedcap;
					}
					Vector2 delta = offset.normalized*capper;
					handlepos.x-=delta.x;
					handlepos.z-=delta.y;
					offset -=delta;
					
					hammer.transform.position=handlepos;
				}
				offset.Normalize();
				newpos.x = handlepos.x-offset.x*hl.hammerlen;
				newpos.z = handlepos.z-offset.y*hl.hammerlen;
				
				hammer.transform.LookAt(handlepos+imagin);
				transform.position =newpos;
				// Reflecting the velocity about the tether direction keeps the player orbiting
				// instead of pulling away.
				velocity = Vector3.Reflect(velocity,imagin.normalized);
			}
			// nearpoint closes a third of the gap to hammerlen*2+1 each frame, with farpoint at
			// three times it and camera height at nearpoint+1. Without a hammer it eases back down
			// to 5.
			float opt = hl.hammerlen*2+1;
			if(nearpoint<opt){
				float dif = (opt - nearpoint)/3;
				nearpoint+=dif;
				farpoint=nearpoint*3;
				Vector3 pos = frameOfReference.transform.position;
				pos.y=nearpoint+1;
				frameOfReference.transform.position=pos;
			}
		}else{
			if(nearpoint>5){
				float dif = (5- nearpoint)/3;
				nearpoint+=dif;
				farpoint=nearpoint*3;
				Vector3 pos = frameOfReference.transform.position;
				pos.y=nearpoint+1;
				frameOfReference.transform.position=pos;
			}	
		}
		// The puppet sits 0.5 above the body at rest and sinks to body height as the swing peaks.
		newpos.y+=(1-swingvar)*0.5f;
		puppet.transform.position=newpos;
		// Outside a swing the puppet is rolled about the body by 5 degrees per unit of horizontal
		// speed, around an axis across the motion.
		if(swingvar==0){
			velocity.y=0;
			float h = velocity.magnitude;
			puppet.transform.localRotation=Quaternion.identity;
			Vector3 axis =Vector3.Cross(velocity,Vector3.up).normalized;
			if(velocity.magnitude>0)
			puppet.transform.RotateAround(transform.position,axis,h*5*(1-swingvar));
		}
		
		Vector3 cpos = transform.position;
		Vector3 camerapos = frameOfReference.transform.position;
		Vector2 target;
		target.x=cpos.x;
		target.y=cpos.z;
		Vector2 cameraloc;
		cameraloc.x=camerapos.x;
		cameraloc.y=camerapos.z;
		
		Vector2 ofs = cameraloc-target;
		float dist = ofs.magnitude;
		// Pulls the camera back into a horizontal ring between nearpoint and farpoint around the
		// player.
		if(dist<nearpoint){
			cameraloc = target + ofs.normalized*nearpoint;
			camerapos.x=cameraloc.x;
			camerapos.z=cameraloc.y;
			frameOfReference.transform.position=camerapos;
		}else if(dist>farpoint){
			cameraloc = target + ofs.normalized*farpoint;
			camerapos.x=cameraloc.x;
			camerapos.z=cameraloc.y;
			frameOfReference.transform.position=camerapos;
		}
		// Shake decays by 0.6 each frame (level 2: 1.2, 0.72, 0.43...) and only jitters the look
		// target; it is zeroed below 0.01.
		if(shake>0){
			shake*=0.6F;
			cpos.x+=Random.Range(-shake,shake);
			cpos.z+=Random.Range(-shake,shake);
			cpos.z+=Random.Range(-shake,shake);
			if(shake<0.01){
				shake=0;
			}
		}
		frameOfReference.transform.LookAt(cpos);

	}
	void OnCollisionEnter(Collision col){
		// This is a second path that lowers hitpoints, separate from GetHit, and it does not check
		// for death.
		if(col.collider.gameObject.CompareTag("Attacking")){
			hitpoints--;
		}
		Vector3 nor= col.relativeVelocity;
		// A contact counts as ground when the relative velocity points upward.
		if(nor.normalized.y>0){
		//hit ground
			onground++;
			Debug.Log("ground");
		}

	}
	void OnCollisionExit(Collision col){
		Vector3 nor= col.relativeVelocity;
		if(nor.normalized.y>0){
		//hit ground
			onground--;
			if(onground<0){
				onground=0;
			}
			Debug.Log("ground");
		}
	}
	void OnTriggerEnter(Collider col){
		if(col.CompareTag("Hammerhandle")){
			handletrig=col.gameObject.transform.parent.gameObject;
			Debug.Log("Gothandle:"+handletrig.name);
		}else if(col.CompareTag("Health")){
			col.gameObject.SetActive(false);
			Destroy(col.gameObject);
			if(hitpoints<maxhits)
				hitpoints++;
			AudioSource.PlayClipAtPoint(snddrop, transform.position);
		}else if(col.CompareTag("Money")){
			col.gameObject.SetActive(false);
			Destroy(col.gameObject);
			score++;
			AudioSource.PlayClipAtPoint(sndmoney, transform.position);
		}else if(col.CompareTag("Hammertoken")){
			col.gameObject.SetActive(false);
			Destroy(col.gameObject);
			score++;
			Vector3 nor = GetComponent<Rigidbody>().velocity;
			nor.y=0;
			nor.Normalize();
			controller.MakeHammer(transform.position+nor*2);
			AudioSource.PlayClipAtPoint(sndhammerhit, transform.position);
			
		}
	}
	void OnTriggerExit(Collider col){
		if(col.CompareTag("Hammerhandle")){
			handletrig=null;
			Debug.Log("losthandle");
		}
	}
	public void GetHit(){
		AudioSource.PlayClipAtPoint(sndouch, transform.position);
		hitpoints--;
		// Death starts only when this call brings hitpoints to exactly zero; the menu loads three
		// seconds later.
		if(hitpoints ==0){
			isDead=true;
			deathcounter=3;
			AudioSource.PlayClipAtPoint(sndded, transform.position);
		}
	}
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown (KeyCode.P)){
			score++;
			AudioSource.PlayClipAtPoint(sndmoney, transform.position);
		}
		if (Input.GetKeyDown (KeyCode.L)){
			if(hammer!=null){
				
				Hammerlevel hl = hammer.GetComponent<Hammerlevel>();
				hl.xp+=hl.level;
				AudioSource.PlayClipAtPoint(sndhammerhit, transform.position);
			}
		}
		// Falling below y -10 also kills the player, with a seven-second countdown.
		if(transform.position.y<-10 && !isDead){
			isDead=true;
			AudioSource.PlayClipAtPoint(sndarg, transform.position);
			deathcounter=7;
		}
		if(isDead){
			deathcounter-=Time.deltaTime;
			if(deathcounter <=0){
				Application.LoadLevel("menu");
			}
		}else{
				
		if(!isSwinging){
				// A jump is allowed on the ground or while holding a hammer, and it lets the
				// hammer go.
				if(onground>0||hammer!=null){
				if (Input.GetKeyDown (KeyCode.Z)){
					Vector3 force;
					force.x=0;
					force.z=0;
					force.y=jumpforce;
					Rigidbody body = GetComponent<Rigidbody>();
					body.AddForce(force);
					onground=0;
					hammer=null;
				}		
			}
			if(hammer!=null){
				
				if (Input.GetKeyDown (KeyCode.Space)){
					isSwinging=true;
					swingstart =hammer.transform.position-transform.position;
					swingstart.y=0;
					swingup=swingdown=0;
					Hammerlevel hl =hammer.GetComponent<Hammerlevel>();
					// A swing begun with xp of at least level becomes a level-up swing, which
					// slows time while raising and grows the head.
					if(hl.xp>=hl.level){
						isDinging=true;
						AudioSource.PlayClipAtPoint(sndlevelup,frameOfReference.transform.position);
					}
					Debug.Log("swing");
				}	
			}
			// Grabbing needs Space held while the handle trigger is touched and no hammer is held.
			if(handletrig!=null&&Input.GetKey (KeyCode.Space) &&hammer==null){
				hammer = handletrig;
				Debug.Log("hammertime");
			}
			if (Input.GetKeyDown (KeyCode.X)){
				if(hammer!=null){
					hammer = null;
					Debug.Log("STOP");	
				}
			}
			
		}
		}
	}
	void FixedUpdate () {
		Rigidbody body = GetComponent<Rigidbody>();
		Vector3 f = body.velocity;
		if(isSwinging){
			f.x=f.y=f.z=0;
			body.velocity=f;
		}else{
			f.x*=fakedrag;
			f.z*=fakedrag;
			body.velocity=f;
			
			if(isDead) return;
			float h=Input.GetAxis("Horizontal");
			float v=Input.GetAxis("Vertical");
			// Entries of the camera matrix, each normalized, map the input axes onto the ground
			// plane so movement follows the camera's heading.
			Matrix4x4 lm = frameOfReference.transform.localToWorldMatrix;
			Vector2 xpow;
			xpow.x=lm.m00;
			xpow.y=lm.m02;
			Vector2 ypow;
			ypow.x=lm.m20;
			ypow.y=lm.m22;
			xpow.Normalize();
			ypow.Normalize();
			f.x=(xpow.x*h-ypow.x*v)*speed;
			f.z=(xpow.y*-h+ypow.y*v)*speed;
			f.y=0;
			body.AddForce(f);
		}
	}
	/// <summary>
	/// Clamped at zero because healthtrack uses this value as an index into its sprite array.
	/// </summary>
	public int GetHitpoints(){
		if(hitpoints>0){
			return hitpoints;
		}
		return 0;
	}
	public int GetScore(){
		return score;
	}
}
