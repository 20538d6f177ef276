// Stand-in of the Unity engine for running the game's scripts: bodies, box colliders and their contacts.
namespace UnityEngine;

public class Rigidbody : Component {
	public Vector3 velocity;
	public void AddForce(Vector3 force) => velocity = velocity + force * Time.fixedDeltaTime;
}

public class Collider : Component {
	public bool isTrigger;
}

public class Collision {
	public Collider collider;
	public Vector3 relativeVelocity;
}
