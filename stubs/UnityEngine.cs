// A plain stand-in for the Unity engine, which can't be had here: only the types and members that
// the scripts in src/ call, written from how they use them. Engine.cs beside it runs the frames.
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// A GameObject goes at the end of the frame, anything else at once.
		public static void Destroy(Object obj){
			if(obj is GameObject gameObject)
				Engine.doomed.Add(gameObject);
			else if(!(obj is null))
				obj.destroyed = true;
		}

		// Copies a GameObject with its components and their field values.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			var from = (GameObject)original;
			var copy = new GameObject(from.name){ layer = from.layer, activeSelf = from.activeSelf };
			copy.components.Clear();
			foreach(var component in from.components){
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				if(clone is Transform transform)
					copy.transform = transform;
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		// A destroyed object compares equal to null, as the scripts expect.
		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
	}

	public class GameObject : Object {
		public int layer;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		// A prefab stays out of the scene: it never runs, and is only copied.
		public GameObject(string name, bool prefab = false){
			this.name = name;
			transform = AddComponent<Transform>();
			if(!prefab)
				Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new(){
			var component = new T{ gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.Find(c => c is T) as T;

		public void SetActive(bool value){
			activeSelf = value;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {
		internal bool startSent;
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;

		public Vector3 localPosition => parent == null ? position : new Vector3((position.x - parent.position.x) / parent.localScale.x,
			(position.y - parent.position.y) / parent.localScale.y, (position.z - parent.position.z) / parent.localScale.z);

		// Moves in world space: the scripts translate only unrotated objects.
		public void Translate(Vector3 offset){
			position += offset;
		}

		public void Translate(float x, float y, float z){
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles){
			rotation = Quaternion.Euler(rotation.eulerAngles + eulerAngles);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
		public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	// Holds Euler angles, which is all the scripts use of a rotation.
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler(Vector3 eulerAngles) => new Quaternion{ eulerAngles = eulerAngles };
		public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static float Sin(float f) => (float)System.Math.Sin(f);
		public static float Abs(float f) => System.Math.Abs(f);
		public static float Min(float a, float b) => System.Math.Min(a, b);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Random {
		static System.Random generator = new System.Random(0);

		public static void InitState(int seed){
			generator = new System.Random(seed);
		}

		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);

		// Leaves out max, so that Range(0, array.Length) is an index.
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Time {
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public enum KeyCode { A, D, S, W }

	// Set by the host from the keys typed.
	public static class Input {
		public static string keys = "";
		public static bool anyKeyDown;
		public static bool GetKey(KeyCode key) => keys.Contains(key.ToString());
	}

	public class Material : Object {
		public Color color;

		public Material(string name){
			this.name = name;
		}

		public Material(Material source){
			name = source.name;
			color = source.color;
		}

		// The scripts set only "_Color".
		public void SetColor(string property, Color value){
			color = value;
		}
	}

	public class MeshRenderer : Component {
		public Material sharedMaterial;
		Material own;

		// The renderer's own copy, made on first use.
		public Material material => own ??= sharedMaterial = new Material(sharedMaterial);
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		internal Vector3 force;
		internal List<GameObject> touching = new List<GameObject>();

		// Mass 1: force times the step is added to the velocity at the next step.
		public void AddForce(Vector3 add){
			force += add;
		}
	}

	public class SphereCollider : Component {
		public float radius = 0.5f;
	}

	// A unit cube scaled by its transform.
	public class BoxCollider : Component {
	}

	public class Collision {
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public struct RaycastHit {
		public Transform transform;
	}

	// Stands in for the sound device: prints what it would play.
	public class AudioSource : Component {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position){
			System.Console.WriteLine($"sound {clip.name} at {position}");
		}
	}

	// A blank named clip: there is no sound data.
	public class AudioClip : Object {
		public AudioClip(string name){
			this.name = name;
		}
	}

	public class GUIText : Component {
		public string text;
	}

	public class Camera : Component {
		public Color backgroundColor;
	}
}
