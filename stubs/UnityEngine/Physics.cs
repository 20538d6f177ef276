// Stand-in of the Unity engine for running the game's scripts: bodies, box colliders and their contacts.
using System;
using System.Collections.Generic;
namespace UnityEngine;

public class Rigidbody : Component {
	public Vector3 velocity;
	public void AddForce(Vector3 force) => velocity = velocity + force * Time.fixedDeltaTime;
}

// an axis-aligned box around its object's position, as large as its world scale
public class Collider : Component {
	public bool isTrigger;
}

public class Collision {
	public Collider collider;
	public Vector3 relativeVelocity;
}

static class Physics {
	internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
	internal static void Step() {
		foreach (var r in Object.FindObjectsOfType<Rigidbody>()) {
			r.velocity.y -= 9.81f * Time.fixedDeltaTime;
			r.transform.position += r.velocity * Time.fixedDeltaTime;
		}
		var cs = Object.FindObjectsOfType<Collider>();
		var now = new HashSet<(Collider, Collider)>();
		for (int i = 0; i < cs.Length; i++)
			for (int j = i + 1; j < cs.Length; j++) {
				Collider a = cs[i], b = cs[j];
				Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
				if (ra == null && rb == null || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
				Vector3 d = b.transform.position - a.transform.position, s = (a.transform.lossyScale + b.transform.lossyScale) * 0.5f;
				Vector3 o = new Vector3(s.x - MathF.Abs(d.x), s.y - MathF.Abs(d.y), s.z - MathF.Abs(d.z));
				if (o.x <= 0 || o.y <= 0 || o.z <= 0) continue;
				now.Add((a, b));
				if (!contacts.Contains((a, b))) Touch(a, b, "Enter");
				else if (!a.isTrigger && !b.isTrigger) Touch(a, b, "Stay");
				if (a.isTrigger || b.isTrigger) continue;
				// out along the axis of least overlap, and no more speed on it
				Vector3 n = o.x < o.y && o.x < o.z ? new Vector3(MathF.CopySign(o.x, d.x), 0, 0)
					: o.y < o.z ? new Vector3(0, MathF.CopySign(o.y, d.y), 0) : new Vector3(0, 0, MathF.CopySign(o.z, d.z));
				// When both colliders have bodies, only the first one is pushed out and stopped,
				// where Unity's solver acts on both bodies.
				var r = ra ?? rb;
				r.transform.position += r == ra ? n * -1 : n;
				r.velocity = new Vector3(n.x != 0 ? 0 : r.velocity.x, n.y != 0 ? 0 : r.velocity.y, n.z != 0 ? 0 : r.velocity.z);
			}
		foreach (var (a, b) in contacts)
			if (!now.Contains((a, b)) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Touch(a, b, "Exit");
		contacts = now;
	}
	static void Touch(Collider a, Collider b, string phase) {
		if (a.isTrigger || b.isTrigger) {
			Engine.Message(a.gameObject, "OnTrigger" + phase, b);
			Engine.Message(b.gameObject, "OnTrigger" + phase, a);
			return;
		}
		Vector3 va = a.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero, vb = b.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero;
		Engine.Message(a.gameObject, "OnCollision" + phase, new Collision { collider = b, relativeVelocity = vb - va });
		Engine.Message(b.gameObject, "OnCollision" + phase, new Collision { collider = a, relativeVelocity = va - vb });
	}
}
