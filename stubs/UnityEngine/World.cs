// Stand-in for the Unity engine: camera, screen, input, labels, sound, saved values and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public sealed class Camera : Component {
	public float fieldOfView = 60;

	public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));
	public float aspect => (float)Screen.width / Screen.height;

	// A viewport point's z is its distance from the camera along the view.
	public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.rotation * ViewDirection(position.x, position.y) * position.z;
	public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * ViewDirection(position.x / Screen.width, position.y / Screen.height));

	// Through the viewport point, in the camera's own frame, with a z of 1.
	Vector3 ViewDirection(float x, float y) {
		var halfHeight = MathF.Tan(fieldOfView * MathF.PI / 360);
		return new Vector3((2 * x - 1) * halfHeight * aspect, (2 * y - 1) * halfHeight, 1);
	}
}

public static class Screen {
	public static int width, height;
}

public enum DeviceOrientation {
	Unknown,
	Portrait,
	PortraitUpsideDown,
	LandscapeLeft,
	LandscapeRight,
	FaceUp,
	FaceDown,
}

/// <summary>
/// The host sets a frame's input; the presses are cleared after the frame.
/// </summary>
public static class Input {
	public static bool mouseButtonDown, keyDown;
	public static Vector3 mousePosition;
	public static DeviceOrientation deviceOrientation;

	public static bool anyKey => keyDown || mouseButtonDown;

	public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;

	internal static void Clear() => mouseButtonDown = keyDown = false;
}

public class Renderer : Component {
	public bool enabled = true;
}

public sealed class TextMesh : Component {
	public string text;
}

/// <summary>
/// A silent placeholder that the host makes.
/// </summary>
public sealed class AudioClip : Object {
	public float length;
}

// There is no sound device: playing only marks the source.
public sealed class AudioSource : Component {
	public AudioClip clip;
	public float pitch = 1;
	public bool isPlaying;

	public void Play() => isPlaying = true;
}

/// <summary>
/// Kept as key=value lines in a plain file, so that they survive a restart.
/// </summary>
public static class PlayerPrefs {
	public static string path = "PlayerPrefs.txt";

	public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;

	public static void SetInt(string key, int value) {
		var prefs = Read();
		prefs[key] = value.ToString();
		File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
	}

	static Dictionary<string, string> Read() => File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new();
}

public static class Debug {
	public static void LogWarning(object message, Object context) => Console.Error.WriteLine($"Warning: {message} ({context?.name})");
	public static void LogError(object message, Object context) => Console.Error.WriteLine($"Error: {message} ({context?.name})");
}
