// The engine's part of the stand-in for Unity: the scene's objects, the frame loop at a fixed step
// and a plain physics step, in which the ball is a sphere and every other body a box.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> doomed = new List<GameObject>();

		// Empties the scene and starts time and Random again, so that a run repeats.
		public static void Reset(int seed){
			objects.Clear();
			doomed.Clear();
			Time.time = 0;
			Random.InitState(seed);
			Input.keys = "";
			Input.anyKeyDown = false;
		}

		public static void Frame(){
			// An object made during a frame joins on the next, and starts before it runs.
			var live = objects.FindAll(o => o.activeSelf);
			Send(live, "Start");
			Send(live, "FixedUpdate");
			Physics.Step(live);
			Send(live, "Update");
			Time.time += Time.deltaTime;
			foreach(var o in doomed){
				if(!objects.Remove(o))
					continue;
				Send(o, "OnDestroy");
				o.destroyed = true;
				foreach(var component in o.components)
					component.destroyed = true;
			}
			doomed.Clear();
		}

		static void Send(List<GameObject> live, string message){
			foreach(var o in live)
				Send(o, message);
		}

		// Calls the scripts' message methods by name, private ones too, as the engine does.
		internal static void Send(GameObject o, string message, params object[] args){
			foreach(var component in o.components){
				if(!(component is MonoBehaviour script) || !o.activeSelf && message != "OnDestroy" || message == "Start" && script.startSent)
					continue;
				script.startSent = true;
				script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
			}
		}
	}

	public static class Physics {
		public static Vector3 gravity;

		internal static void Step(List<GameObject> live){
			foreach(var o in live){
				var body = o.GetComponent<Rigidbody>();
				if(body == null || !o.activeSelf)
					continue;
				body.velocity += (gravity + body.force) * Time.deltaTime;
				body.force = Vector3.zero;
				var ball = o.transform;
				ball.position += body.velocity * Time.deltaTime;
				float radius = o.GetComponent<SphereCollider>().radius * ball.localScale.x;
				var touching = new List<GameObject>();
				foreach(var box in live){
					if(box.GetComponent<BoxCollider>() == null || !box.activeSelf)
						continue;
					Bounds(box, out var lo, out var hi);
					var near = new Vector3(Mathf.Clamp(ball.position.x, lo.x, hi.x), Mathf.Clamp(ball.position.y, lo.y, hi.y), Mathf.Clamp(ball.position.z, lo.z, hi.z));
					float gap = (ball.position - near).magnitude;
					if(gap >= radius)
						continue;
					// The box stops the ball at its face.
					var normal = gap > 0 ? (ball.position - near) * (1 / gap) : new Vector3(0, 1, 0);
					ball.position = near + normal * radius;
					float into = Vector3.Dot(body.velocity, normal);
					if(into < 0)
						body.velocity -= normal * into;
					touching.Add(box);
					if(!body.touching.Contains(box)){
						var point = new ContactPoint[]{ new ContactPoint{ point = near } };
						Engine.Send(o, "OnCollisionEnter", new Collision{ gameObject = box, contacts = point });
						Engine.Send(box, "OnCollisionEnter", new Collision{ gameObject = o, contacts = point });
					}
				}
				body.touching = touching;
			}
		}

		// A box is a unit cube scaled by its transform.
		static void Bounds(GameObject box, out Vector3 lo, out Vector3 hi){
			lo = box.transform.position - box.transform.localScale * 0.5f;
			hi = box.transform.position + box.transform.localScale * 0.5f;
		}

		// The nearest box that the ray meets, leaving out boxes that hold its origin.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit){
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach(var o in Engine.objects){
				if(o.GetComponent<BoxCollider>() == null || !o.activeSelf)
					continue;
				Bounds(o, out var low, out var high);
				float enter = 0, exit = float.MaxValue;
				for(int axis = 0; axis < 3; axis++){
					float lo = low[axis] - origin[axis], hi = high[axis] - origin[axis];
					if(direction[axis] == 0){
						if(lo > 0 || hi < 0)
							exit = -1;
					}else{
						float a = lo / direction[axis], b = hi / direction[axis];
						enter = System.Math.Max(enter, System.Math.Min(a, b));
						exit = System.Math.Min(exit, System.Math.Max(a, b));
					}
				}
				if(enter > 0 && enter <= exit && enter < nearest){
					nearest = enter;
					hit.transform = o.transform;
				}
			}
			return hit.transform != null;
		}
	}
}
