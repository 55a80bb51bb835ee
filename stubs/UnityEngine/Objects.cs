// Stand-in for the Unity engine: objects, components, transforms and the frame loop that a host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
	public string name;
	internal bool destroyed;

	// A destroyed object counts as null, as in Unity.
	public static implicit operator bool(Object o) => o is not null && !o.destroyed;
	public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
	public static bool operator !=(Object a, Object b) => !(a == b);

	public static void Destroy(Object obj, float t = 0) {
		if (t > 0) {
			Engine.delayed.Add((obj, Time.time + t));
		}
		else if (obj) {
			obj.Remove();
		}
	}

	public static Object[] FindObjectsOfType(Type type) => GameObject.all.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
	public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

	internal virtual void Remove() {
		destroyed = true;
	}
}

public sealed class GameObject : Object {
	internal static readonly List<GameObject> all = new();
	internal readonly List<Component> components = new();
	public bool isStatic;
	public int layer;

	public GameObject(string name, params Type[] components) {
		this.name = name;
		all.Add(this);
		transform = AddComponent<Transform>();
		foreach (var type in components) {
			AddComponent(type);
		}
	}

	public Transform transform { get; }
	public AudioSource audio => GetComponent<AudioSource>();
	IEnumerable<GameObject> children => all.Where(g => ReferenceEquals(g.transform.parent, transform));

	public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name);

	public Component AddComponent(Type type) {
		var component = (Component)Activator.CreateInstance(type);
		component.name = name;
		component.gameObject = this;
		components.Add(component);
		// A TextMesh is drawn by its object's renderer.
		if (component is TextMesh) {
			AddComponent<Renderer>();
		}
		if (Engine.playing && component is MonoBehaviour behaviour) {
			behaviour.Wake();
		}
		return component;
	}
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
	public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? children.Select(g => g.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

	// Calls the method on every behaviour of this object that has it, as Unity does.
	public void SendMessage(string methodName, object value) {
		foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) {
			behaviour.Call(methodName, value);
		}
	}

	// Children and components go with their object.
	internal override void Remove() {
		foreach (var child in children.ToArray()) {
			child.Remove();
		}
		foreach (var component in components) {
			component.destroyed = true;
		}
		base.Remove();
		all.Remove(this);
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public Renderer renderer => GetComponent<Renderer>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();

	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();

	internal override void Remove() {
		base.Remove();
		gameObject.components.Remove(this);
	}
}

public sealed class Transform : Component {
	Transform parentTransform;
	Vector3 localPosition;
	Quaternion localRotation = Quaternion.identity;

	public Vector3 position {
		get {
			return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
		}
		set {
			localPosition = parentTransform is null ? value : Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}
	}
	public Quaternion rotation {
		get {
			return parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
		}
		set {
			localRotation = parentTransform is null ? value : Inverse(parentTransform.rotation) * value;
		}
	}
	// The world position and rotation stay; from then on the child moves and turns with its parent.
	public Transform parent {
		get {
			return parentTransform;
		}
		set {
			var (worldPosition, worldRotation) = (position, rotation);
			parentTransform = value;
			(position, rotation) = (worldPosition, worldRotation);
		}
	}

	static Quaternion Inverse(Quaternion q) => System.Numerics.Quaternion.Inverse(q);
}

public class MonoBehaviour : Component {
	internal void Call(string methodName, params object[] args) {
		var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
	}

	internal void Wake() {
		Call("Awake");
		Call("OnEnable");
	}
}

public sealed class SerializeField : Attribute {
}

public sealed class RangeAttribute : Attribute {
	public RangeAttribute(float min, float max) {
	}
}

public sealed class RequireComponent : Attribute {
	public RequireComponent(Type type) {
	}
}

public static class Time {
	public static float deltaTime => 0.02f;
	public static float time { get; internal set; }
}

/// <summary>
/// The engine's player loop, driven by the host once it has laid out the scene: play, frames and clearing.
/// </summary>
public static class Engine {
	internal static readonly List<(Object obj, float time)> delayed = new();
	internal static bool playing;

	// As in a scene load, objects laid out before play wake in the order they were made.
	public static void Play() {
		playing = true;
		foreach (var behaviour in Behaviours()) {
			behaviour.Wake();
		}
	}

	public static void Frame() {
		foreach (var behaviour in Behaviours()) {
			behaviour.Call("Update");
		}
		Physics.Step();
		foreach (var due in delayed.FindAll(d => d.time <= Time.time)) {
			delayed.Remove(due);
			Object.Destroy(due.obj);
		}
		Input.Clear();
		Time.time += Time.deltaTime;
	}

	// Destroys the whole scene, as loading another one does.
	public static void Clear() {
		playing = false;
		delayed.Clear();
		foreach (var gameObject in GameObject.all.ToArray()) {
			Object.Destroy(gameObject);
		}
	}

	// Skips a behaviour destroyed by an earlier one in the same pass.
	static IEnumerable<MonoBehaviour> Behaviours() => GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray().Where(b => b);
}
