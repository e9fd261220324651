// Stand-in for the Unity engine: the object tree, the scripts' life cycle, coroutines and the frame
// loop, written for the calls that the game's scripts make. No renderer and no physics. The host
// (example/, tests/) drives it through Player: it registers scenes, runs frames, sets the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool Alive(Object o) { return !(o is null) && !o.destroyed; }

		// A destroyed object equals null, as in the engine.
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Copies the whole tree: public fields are copied, references into the tree point at the copy.
		public static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Copy(original, null, map);
			copy.name = original.name + "(Clone)";
			// Only public instance fields are carried over, with references into the copied tree
			// redirected to the copies; private fields marked SerializeField start at their
			// defaults here, while Unity copies every serialized field.
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			copy.Wake();
			return copy;
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<object, object> map)
		{
			var c = new GameObject(g.name) { layer = g.layer, active = g.active };
			map[g] = c;
			map[g.transform] = c.transform;
			c.transform.Attach(parent);
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localScale = g.transform.localScale;
			c.transform.angle = g.transform.angle;
			foreach (Component comp in g.components)
				if (!(comp is Transform))
				{
					var n = (Component)Activator.CreateInstance(comp.GetType());
					n.go = c;
					c.components.Add(n);
					map[comp] = n;
				}
			foreach (Transform child in g.transform.children)
				Copy(child.gameObject, c.transform, map);
			return c;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Array a)
			{
				var b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++)
					b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			return v != null && map.TryGetValue(v, out object m) ? m : v;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) { Player.doomed.Add(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? ((Component)obj).gameObject;
			g.kept = true;
		}
	}

	public class GameObject : Object
	{
		internal bool active = true, kept;
		internal List<Component> components = new List<Component>();
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			Player.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		// Active objects only; "a/b" is an object b whose parent is a, at any depth.
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject g in Player.objects)
			{
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && !(t is null) && t.name == parts[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0 && g.activeInHierarchy)
					return g;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { go = this };
			components.Add(c);
			if (c is MonoBehaviour m && activeInHierarchy)
				m.Wake();
			return c;
		}

		public void SetActive(bool value)
		{
			active = value;
			Wake();
		}

		// Awake for each script that becomes active for the first time.
		internal void Wake()
		{
			if (!activeInHierarchy)
				return;
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
				m.Wake();
			foreach (Transform t in transform.children.ToArray())
				t.gameObject.Wake();
		}

		/// <summary>
		/// A receiver whose method is missing or has a different number of parameters is skipped
		/// without a word, where Unity's SendMessage by default logs an error when no receiver
		/// takes the message.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
				m.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		public static void print(object message) { Debug.Log(message); }

		// Runs the body at once up to its first yield.
		public void StartCoroutine(IEnumerator routine) { Player.Run(new Routine { owner = this, body = routine }); }

		/// <summary>
		/// Only Awake is ever sent on activation; OnEnable and OnDisable, which Unity sends when a
		/// script is enabled or disabled, are never called in this stub.
		/// </summary>
		internal void Wake()
		{
			if (!awake)
			{
				awake = true;
				Call("Awake");
			}
		}

		internal void Call(string method, params object[] args)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m != null && m.GetParameters().Length == args.Length)
				m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame
	{
	}

	class Routine
	{
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal float until;
		internal int frame;
		internal bool endOfFrame;
	}

	// The host's handle on the engine.
	public static class Player
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static string sceneToLoad;
		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static float time;
		static int frame;

		public static void AddScene(string name, Action build) { scenes[name] = build; }

		// Destroys every object, the kept ones too, and keeps the preferences in the given file.
		public static void Reset(string prefsFile)
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToArray())
				Kill(g);
			routines.Clear();
			doomed.Clear();
			sceneToLoad = null;
			Time.timeScale = 1;
			Time.realtimeSinceStartup = time = 0;
			Input.down = Input.held = Input.up = false;
			Handheld.vibrations = 0;
			AndroidJavaObject.answers.Clear();
			PlayerPrefs.Use(prefsFile);
		}

		public static void Mouse(float x, float y, bool held)
		{
			Input.down = held && !Input.held;
			Input.up = !held && Input.held;
			Input.held = held;
			Input.mousePosition = new Vector3(x, y, 0);
		}

		// Clicks only an active, enabled button.
		public static bool Click(UI.Button button)
		{
			if (!button || !button.isActiveAndEnabled)
				return false;
			button.onClick.Invoke();
			return true;
		}

		public static void Frame()
		{
			frame++;
			time += Time.deltaTime;
			// Real time moves a fixed 1/60 s each frame and ignores timeScale, not the wall clock
			// that Unity reads.
			Time.realtimeSinceStartup += 1 / 60f;
			if (sceneToLoad != null)
			{
				foreach (GameObject g in objects.Where(g => !g.kept && g.transform.parent is null).ToArray())
					Kill(g);
				string scene = sceneToLoad;
				sceneToLoad = null;
				scenes[scene]();
			}
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour m in Scripts())
					if (m.awake && !m.started && m.isActiveAndEnabled)
					{
						m.started = again = true;
						m.Call("Start");
					}
			}
			// Only Start and Update are sent each frame; FixedUpdate and LateUpdate, which Unity
			// also calls, never run here.
			foreach (MonoBehaviour m in Scripts())
				if (m.started && m.isActiveAndEnabled)
					m.Call("Update");
			routines.RemoveAll(r => r.owner.destroyed || !r.owner.gameObject.activeInHierarchy);
			foreach (Routine r in routines.ToArray())
				if (!r.endOfFrame && frame > r.frame && time >= r.until)
					Step(r);
			routines.RemoveAll(r => r.owner.destroyed || !r.owner.gameObject.activeInHierarchy);
			foreach (Routine r in routines.ToArray())
				if (r.endOfFrame)
					Step(r);
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				Kill(o);
			}
			Input.down = Input.up = false;
		}

		static MonoBehaviour[] Scripts() { return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray(); }

		internal static void Run(Routine r)
		{
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r)
		{
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			object wait = r.body.Current;
			r.endOfFrame = wait is WaitForEndOfFrame;
			r.until = time + (wait is WaitForSeconds w ? w.seconds : 0);
			r.frame = frame;
		}

		static void Kill(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToArray())
					Kill(child.gameObject);
				foreach (Component c in g.components.ToArray())
					Kill(c);
				g.transform.Attach(null);
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				c.go.components.Remove(c);
				if (c is MonoBehaviour m && m.awake)
					m.Call("OnDestroy");
			}
			o.destroyed = true;
		}
	}
}
