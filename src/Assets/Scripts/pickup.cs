using UnityEngine;

public class pickup : MonoBehaviour {
	float animtime;
	public float lifetime;
	// Use this for initialization
	void Start () {
		animtime=0;
	}
	
	// Update is called once per frame
	void Update () {
		float delta = Time.deltaTime;
		animtime+=delta;
		
		Vector3 pos = transform.position;
		// Sets an absolute height bobbing between 0.9 and 1.4 and spins 90 degrees per second.
		pos.y=1.15F+Mathf.Sin(animtime*3)*0.25F;
		transform.position=pos;
		transform.Rotate(0,delta*90,0);	
				
		// A lifetime of zero or less never expires; SpawnPowerup sets 10.
		if(animtime>lifetime&& lifetime>0){
			gameObject.SetActive(false);
			Destroy(gameObject);
		
		}	
	}
}
