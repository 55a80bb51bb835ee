// Stand-in for the Unity engine: colliders, raycasts and bodies that fall and move. Contacts are reported by the host.
using System;
using N = System.Numerics;

namespace UnityEngine;

public abstract class Collider : Component {
	internal abstract bool Intersect(Ray ray, out float distance);
}

public sealed class SphereCollider : Collider {
	public float radius = 0.5f;

	internal override bool Intersect(Ray ray, out float distance) {
		N.Vector3 offset = ray.origin - transform.position;
		var along = N.Vector3.Dot(offset, ray.direction);
		var discriminant = along * along - offset.LengthSquared() + radius * radius;
		// A ray that starts inside the sphere hits it at distance 0 here, whereas Unity's raycasts
		// do not detect a collider that the ray starts inside.
		distance = MathF.Max(0, -along - MathF.Sqrt(discriminant));
		return discriminant >= 0 && MathF.Sqrt(discriminant) - along >= 0;
	}
}

public sealed class BoxCollider : Collider {
	public Vector3 size = new Vector3(1, 1, 1);

	// The slab test, in the box's own turned frame. A negative size counts by its absolute value.
	internal override bool Intersect(Ray ray, out float distance) {
		var inverse = N.Quaternion.Inverse(transform.rotation);
		var origin = N.Vector3.Transform(ray.origin - transform.position, inverse);
		var direction = N.Vector3.Transform(ray.direction, inverse);
		var half = N.Vector3.Abs(size) / 2;
		var (t1, t2) = ((-half - origin) / direction, (half - origin) / direction);
		var (near, far) = (N.Vector3.Min(t1, t2), N.Vector3.Max(t1, t2));
		distance = MathF.Max(0, MathF.Max(near.X, MathF.Max(near.Y, near.Z)));
		return distance <= MathF.Min(far.X, MathF.Min(far.Y, far.Z));
	}
}

public enum ForceMode {
	VelocityChange = 2,
}

public sealed class Rigidbody : Component {
	public Vector3 velocity, angularVelocity;

	public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
	/// <summary>
	/// The position is ignored, so no spin results; Unity's AddForceAtPosition also adds torque
	/// when the position is off the centre of mass.
	/// </summary>
	public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => velocity += force;
}

public struct RaycastHit {
	public Vector3 point;
	public Collider collider;
}

public struct LayerMask {
	int value;

	public static implicit operator int(LayerMask mask) => mask.value;
	public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public sealed class Collision {
	public Collider collider;
}

public static class Physics {
	public static Vector3 gravity => new Vector3(0, -9.81f, 0);

	// The nearest hit within maxDistance, among colliders on the mask's layers.
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
		hitInfo = default;
		foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider))) {
			if ((layerMask & 1 << collider.gameObject.layer) != 0 && collider.Intersect(ray, out var distance) && distance <= maxDistance) {
				maxDistance = distance;
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = collider };
			}
		}
		return hitInfo.collider != null;
	}

	internal static void Step() {
		foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody))) {
			body.velocity += gravity * Time.deltaTime;
			body.transform.position += body.velocity * Time.deltaTime;
		}
	}
}
