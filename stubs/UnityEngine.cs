// Stand-in for the Unity engine: the UnityEngine members the scripts call, plus a few for the host (marked host).
// It runs the frames and sends Unity's messages by name; no drawing, physics solver or real network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 right => new Vector2(1, 0);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

// 2D turns only: about z, then x mirrored when turned 180 about y
public struct Quaternion
{
	Vector3 angles;
	public static Quaternion Euler(Vector3 angles) => new Quaternion { angles = angles };
	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		double a = q.angles.z * Math.PI / 180;
		float x = (float)(v.x * Math.Cos(a) - v.y * Math.Sin(a));
		return new Vector3(q.angles.y == 180 ? -x : x, (float)(v.x * Math.Sin(a) + v.y * Math.Cos(a)), v.z);
	}
}

public class Object
{
	public string name;

	// a field that held a component of the original gets the clone's own
	public static Object Instantiate(Object original)
	{
		var go = (GameObject)original;
		var copy = new GameObject(go.name) { tag = go.tag };
		copy.components = go.components.Select(c => (Component)c.MemberwiseClone()).ToList();
		foreach (var k in copy.components)
		{
			k.gameObject = copy;
			foreach (var f in k.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.GetValue(k) is Component v && v.gameObject == go) f.SetValue(k, copy.components[go.components.IndexOf(v)]);
		}
		copy.transform = (Transform)copy.components[0];
		return copy;
	}

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		var go = (GameObject)Instantiate(original);
		(go.transform.position, go.transform.rotation) = (position, rotation);
		return go;
	}

	/// <summary>
	/// Here the object leaves the scene at once, and a component fails the cast. Unity destroys at
	/// the end of the frame and can destroy a single component.
	/// </summary>
	public static void Destroy(Object obj) => Engine.scene.Remove((GameObject)obj);
	public static Object FindObjectOfType(Type type) => Engine.Active().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
}

public class GameObject : Object
{
	public string tag = "Untagged";
	public Transform transform;
	public bool activeSelf = true;
	internal bool started;
	internal List<Component> components = new();

	public GameObject(string name)
	{
		(this.name, transform) = (name, AddComponent<Transform>());
		Engine.scene.Add(this);
	}

	public T AddComponent<T>() where T : Component, new()
	{
		var c = new T { gameObject = this };
		components.Add(c);
		return c;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public void SetActive(bool value) => activeSelf = value;

	// an exception in one component is logged and the rest still run
	public void SendMessage(string methodName, object value = null) => components.ToList().ForEach(c => Call(c, methodName, value));

	internal static void Call(Component c, string methodName, object value)
	{
		// A method no component has is skipped silently here. Unity's SendMessage by default logs
		// an error when nothing receives it.
		var method = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		try { method?.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value }); }
		catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.GetType().Name + " in " + c.GetType().Name + "." + methodName); }
	}
}

public class Component : Object
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	/// <summary>
	/// This searches only the object itself, unlike Unity, which also searches its children.
	/// </summary>
	public T GetComponentInChildren<T>() => GetComponent<T>();
}

public class Transform : Component
{
	public Vector3 position;
	public Quaternion rotation;
	public Transform parent;
	public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
	public Vector3 up => rotation * Vector3.up;
	public void Translate(Vector3 translation) => position += rotation * translation;
	public void SetParent(Transform p) => parent = p;
}

public class MonoBehaviour : Component
{
	public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
	public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add((this, methodName, Engine.now + time, repeatRate));
}

public enum ForceMode2D { Force, Impulse }

public class Rigidbody2D : Component
{
	/// <summary>
	/// Velocity changes only through AddForce here, with no gravity or collisions, unlike Unity's
	/// physics.
	/// </summary>
	public Vector2 velocity;
	/// <summary>
	/// Force mode adds force times deltaTime and ignores mass, where Unity also divides by the
	/// body's mass.
	/// </summary>
	public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity = (Vector3)velocity + (mode == ForceMode2D.Impulse ? force : force * Time.deltaTime);
	public void AddRelativeForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * force, mode);
}

public class BoxCollider2D : Component { public bool isTrigger; }
public class Collision2D { public GameObject gameObject; public Rigidbody2D rigidbody; }

public static class Time { public static float deltaTime; public static float time => (float)Engine.now; }

public enum KeyCode { A, D, W, LeftArrow, RightArrow, UpArrow }

public static class Input
{
	public static HashSet<KeyCode> held = new(), last = new(); // host
	public static bool GetKey(KeyCode key) => held.Contains(key);
	public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
}

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

public static class Random
{
	static System.Random random = new();
	public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	public static int Range(int min, int max) => random.Next(min, max);
}

public static class PlayerPrefs
{
	static Dictionary<string, string> values = new();
	public static void SetString(string key, string value) => values[key] = value;
	public static string GetString(string key) => values.GetValueOrDefault(key, ""); // host
}

public static class Application
{
	public static bool quitting; // host
	public static void Quit() => quitting = true;
	public static void LoadLevel(int index) => Engine.level = index;
}

public static class GUILayout
{
	public static string clicked; // host: the button text clicked in this frame
	public static bool Button(string text) => text == clicked;
}

public enum NetworkPeerType { Disconnected, Server }
public enum NetworkDisconnection { Disconnected }
public struct NetworkViewID { }
public class NetworkView : Component { public NetworkViewID viewID; }
public class RPC : Attribute { }
public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

public struct NetworkPlayer
{
	public int number, port;
	public string ipAddress;
	public override string ToString() => number.ToString();
}

public struct NetworkMessageInfo { public NetworkPlayer sender; }

public static class Network
{
	public static NetworkPeerType peerType;
	public static List<NetworkPlayer> connections = new(); // host
	internal static int places, port, lastPlayer;

	/// <summary>
	/// useNat is ignored here.
	/// </summary>
	public static void InitializeServer(int connections, int listenPort, bool useNat)
	{
		(places, port, peerType) = (connections, listenPort, NetworkPeerType.Server);
		Engine.Broadcast("OnServerInitialized", null);
	}

	public static void Disconnect()
	{
		(peerType, connections) = (NetworkPeerType.Disconnected, new());
		Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
	}

	/// <summary>
	/// group is ignored and no copy reaches other peers. This is only a local Instantiate.
	/// </summary>
	public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) => Object.Instantiate(prefab, position, rotation);
	public static void Destroy(Object obj) => Object.Destroy(obj);
	/// <summary>
	/// Empty here, unlike Unity, which removes the buffered RPCs for that view.
	/// </summary>
	public static void RemoveRPCs(NetworkViewID viewID) { }

	// host: a client's connection arriving
	public static bool Connect(string ip, int remotePort)
	{
		if (peerType != NetworkPeerType.Server || remotePort != port || connections.Count >= places) return false;
		connections.Add(new NetworkPlayer { number = ++lastPlayer, ipAddress = ip, port = remotePort });
		Engine.Broadcast("OnPlayerConnected", connections.Last());
		return true;
	}

	public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
	{
		if (connections.Remove(target)) Engine.Broadcast("OnPlayerDisconnected", target);
	}
}

// host: the scene and its frame loop
public static class Engine
{
	public static List<GameObject> scene = new();
	public static Action<int> loadLevel;
	internal static List<(MonoBehaviour target, string method, double due, float rate)> invokes = new();
	internal static double now;
	internal static int? level;

	public static void Reset()
	{
		(now, Network.lastPlayer, Input.held, Application.quitting, scene, invokes) = (0, 0, new(), false, new(), new());
		Network.Disconnect();
	}

	public static List<GameObject> Active() => scene.FindAll(g => g.activeSelf);
	public static void Broadcast(string methodName, object value) => Active().ForEach(g => g.SendMessage(methodName, value));

	public static void Step(float deltaTime)
	{
		now += Time.deltaTime = deltaTime;
		var fresh = Active().FindAll(g => !g.started);
		fresh.ForEach(g => g.SendMessage("Awake"));
		fresh.ForEach(g => { g.started = true; g.SendMessage("Start"); });
		Broadcast("Update", null);
		foreach (var p in invokes.FindAll(p => p.due <= now))
		{
			invokes.Remove(p);
			if (p.rate > 0) invokes.Add((p.target, p.method, p.due + p.rate, p.rate));
			GameObject.Call(p.target, p.method, null);
		}
		foreach (var go in Active())
			if (go.GetComponent<Rigidbody2D>() is Rigidbody2D body) go.transform.position += (Vector3)body.velocity * deltaTime;
		Broadcast("OnGUI", null);
		Input.last = new HashSet<KeyCode>(Input.held);
		if (level is not int index) return;
		(level, scene, invokes) = (null, new(), new());
		loadLevel(index);
	}
}
