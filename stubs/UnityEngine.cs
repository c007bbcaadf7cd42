// A stand-in for the Unity engine: only what src/ and the start call. A fixed-step loop, messages,
// coroutines, tags, box-only 2D physics, input set by the start, sounds as lines. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o is Component c ? (bool)c.gameObject : o is not null && !o.destroyed;

		/// <summary>
		/// Only a GameObject original works, and components are copied member by member, so
		/// reference fields stay shared and children are not cloned; Unity also accepts components
		/// and copies the whole hierarchy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var source = original as GameObject;
			var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
			clone.components.AddRange(source.components.Select(c => (Component)c.MemberwiseClone()));
			clone.components.ForEach(c => c.gameObject = clone);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone as T;
		}

		/// <summary>
		/// Destruction is immediate and only GameObjects are handled; Unity destroys at the end of
		/// the frame and also removes a destroyed Component from its object.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (t > 0) {
				Engine.At(obj, t, () => { Destroy(obj); return -1; });
			}
			else if (obj is GameObject gameObject && gameObject) {
				gameObject.destroyed = true;
				Engine.objects.Remove(gameObject);
				Engine.objects.Where(o => o.transform.parent == gameObject.transform).ToList().ForEach(o => Destroy(o));
			}
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new();

		public GameObject(string name, bool prefab = false)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			if (!prefab) {
				Engine.objects.Add(this);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public bool CompareTag(string tag) => this.tag == tag;
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.CompareTag(tag);

		public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? Engine.objects.Select(o => o.transform.parent == transform ? o.GetComponent<T>() : null).FirstOrDefault(c => c != null);
	}

	public class Transform : Component
	{
		public Transform parent;
		public Quaternion rotation;
		Vector3 local;

		public Vector3 position
		{
			get => parent ? parent.position + local : local;
			set => local = parent ? value - parent.position : value;
		}
		public Vector3 right => rotation * new Vector3(1, 0);
		public Vector3 up => rotation * new Vector3(0, 1);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Func<float> resume = () => routine.MoveNext() ? (routine.Current as WaitForSeconds)?.seconds ?? 0 : -1;
			Engine.At(this, resume(), resume);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.At(this, time, () => { Engine.Send(this, methodName); return repeatRate; });
		}
	}

	public record WaitForSeconds(float seconds);

	public record struct Vector2(float x, float y);

	public record struct Vector3(float x, float y)
	{
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y);
		public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f);
		public static Vector3 operator *(float f, Vector3 a) => a * f;
		public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
		public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	public struct Quaternion
	{
		float z;
		public static Quaternion Euler(float x, float y, float z) => new() { z = z };

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float turn = q.z * MathF.PI / 180;
			return new(v.x * MathF.Cos(turn) - v.y * MathF.Sin(turn), v.x * MathF.Sin(turn) + v.y * MathF.Cos(turn));
		}
	}

	public record struct Color32(byte r, byte g, byte b, byte a);

	public static class Mathf
	{
		public static float Sin(float f) => MathF.Sin(f);
	}

	public static class Random
	{
		static readonly System.Random random = new();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float time => Engine.steps * deltaTime;
		public static float deltaTime => 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}
	}

	public enum KeyCode
	{
		Mouse0
	}

	public static class Input
	{
		public static float horizontal, vertical;
		public static bool mouse;
		internal static bool mouseBefore;
		/// <summary>
		/// Any axis name but "Horizontal" reads vertical, and GetKey and GetKeyUp ignore the key;
		/// Unity throws for an unknown axis and tracks each key separately.
		/// </summary>
		public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? horizontal : vertical;
		public static bool GetKey(KeyCode key) => mouse;
		public static bool GetKeyUp(KeyCode key) => mouseBefore && !mouse;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Collider2D : Component
	{
		public Vector2 size = new(1, 1);
		public bool isTrigger;
	}

	public record Collision2D(GameObject gameObject);

	public record struct RaycastHit2D(Vector2 point);

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			float nearest = float.MaxValue;
			foreach (var collider in Engine.All<Collider2D>()) {
				Vector3 c = collider.transform.position;
				float near = 0, far = float.MaxValue;
				foreach (var (o, d, p, half) in new[] { (origin.x, direction.x, c.x, collider.size.x / 2), (origin.y, direction.y, c.y, collider.size.y / 2) }) {
					float t1 = (p - half - o) / d, t2 = (p + half - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < nearest) {
					nearest = near;
				}
			}
			return new RaycastHit2D(nearest < float.MaxValue ? (Vector3)origin + (Vector3)direction * nearest : default);
		}
	}

	public class LineRenderer : Behaviour
	{
		public bool useWorldSpace;
		readonly Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class Animator : Component
	{
		readonly Dictionary<string, bool> bools = new();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
	}

	public class AudioSource : Component
	{
		public bool playOnAwake, isPlaying;
		public float volume = 1;
		public void Stop() => isPlaying = false;

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine($"sound: {gameObject.name}");
		}
	}

	public class Canvas : Behaviour
	{
	}

	public static class Engine
	{
		internal static int steps;
		internal static List<GameObject> objects = new();
		static List<(Object owner, float due, Func<float> run)> timers = new();
		static HashSet<(Collider2D, Collider2D)> contacts = new();

		internal static List<T> All<T>() => objects.SelectMany(o => o.components.OfType<T>()).ToList();

		internal static void At(Object owner, float delay, Func<float> run)
		{
			if (delay >= 0) {
				timers.Add((owner, Time.time + delay, run));
			}
		}

		internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (behaviour) {
				method?.Invoke(behaviour, args);
			}
		}

		static void Broadcast(string message) => All<MonoBehaviour>().Where(b => b.started).ToList().ForEach(b => Send(b, message));

		public static void Step()
		{
			// Awake is never sent, and OnEnable and Start both wait for the next step after an
			// object appears; Unity calls Awake and OnEnable at once on creation.
			var fresh = All<MonoBehaviour>().Where(b => !b.started).ToList();
			fresh.ForEach(b => b.started = true);
			fresh.ForEach(b => Send(b, "OnEnable"));
			fresh.ForEach(b => Send(b, "Start"));
			Broadcast("FixedUpdate");
			foreach (var body in All<Rigidbody2D>()) {
				body.transform.position += (Vector3)body.velocity * Time.deltaTime;
			}

			// Any two overlapping boxes count, with no Rigidbody2D needed, and only entry messages
			// are sent; Unity needs a Rigidbody2D on one side and also sends stay and exit
			// messages.
			var colliders = All<Collider2D>();
			var touching = colliders.SelectMany(a => colliders.Where(b => a != b && Math.Abs(a.transform.position.x - b.transform.position.x) < (a.size.x + b.size.x) / 2
				&& Math.Abs(a.transform.position.y - b.transform.position.y) < (a.size.y + b.size.y) / 2).Select(b => (a, b))).ToHashSet();
			foreach (var (a, b) in touching.Except(contacts).ToList()) {
				bool trigger = a.isTrigger || b.isTrigger;
				foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList()) {
					Send(behaviour, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D(b.gameObject));
				}
			}
			contacts = touching;

			Broadcast("Update");
			foreach (var timer in timers.ToList()) {
				if (!timer.owner || timer.due <= Time.time + 0.001f) {
					timers.Remove(timer);
					if (timer.owner) {
						At(timer.owner, timer.run(), timer.run);
					}
				}
			}
			Input.mouseBefore = Input.mouse;
			steps++;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
		public int fontSize;
		public Color32 color;
	}

	public class Slider : Component
	{
		public float value;
	}

	public class Image : Component
	{
	}

	public class Button : Component
	{
		public Action onClick;
	}
}

namespace UnityEngine.SceneManagement
{
	public record struct Scene(string name);

	public static class SceneManager
	{
		public static Dictionary<string, Action> builders = new();
		static Scene active;

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName)
		{
			// The scene is replaced at once within this call; Unity finishes LoadScene in the next
			// frame.
			Engine.objects.ToList().ForEach(o => Object.Destroy(o));
			active.name = sceneName;
			builders[sceneName]();
			Engine.All<AudioSource>().Where(a => a.playOnAwake).ToList().ForEach(a => a.Play());
		}
	}
}
