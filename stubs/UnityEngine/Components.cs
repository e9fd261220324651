// Stand-in for the Unity engine: the components and assets that the scripts use, scene loading, and
// the Android activity with its ad SDK. Nothing is drawn or played, and there is no physics: the host
// delivers the collisions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main { get { return Player.objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.isActiveAndEnabled); } }

		// No renderer: screen and world coordinates are the same.
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}

	// No simulation: it keeps the velocity that the forces give, a force acting for one 0.02 s step
	// on a mass of 1.
	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 velocity;

		public void AddForce(Vector2 force)
		{
			if (!isKinematic)
				velocity = velocity + force * 0.02f;
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class Collision2D
	{
		public Collision2D(Collider2D collider) { this.collider = collider; }

		public Collider2D collider { get; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Sprite : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// Busy until the clip's length has passed in real time, or until Stop.
	public class AudioSource : Behaviour
	{
		float busyUntil;

		public AudioClip lastShot { get; private set; }
		public bool isPlaying { get { return Time.realtimeSinceStartup < busyUntil; } }

		public void PlayOneShot(AudioClip clip)
		{
			lastShot = clip;
			busyUntil = Math.Max(busyUntil, Time.realtimeSinceStartup + clip.length);
		}

		public void Stop() { busyUntil = 0; }
	}

	// The Android activity: answers each ad request through the named object's method with
	// "position|1", as no ad network is there to show one.
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> answers = new List<string>();

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(); }

		public void Call(string methodName, params object[] args)
		{
			string answer = args[0] + "|1";
			answers.Add(answer);
			GameObject.Find((string)args[1]).SendMessage((string)args[2], answer);
		}

		// unityIsEnabledAd: no ad is enabled.
		public T Call<T>(string methodName, params object[] args) { return default(T); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// At the next frame.
		public static void LoadScene(string sceneName) { Player.sceneToLoad = sceneName; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			List<Action> listeners = new List<Action>();

			public void AddListener(Action call) { listeners.Add(call); }
			public void Invoke() { listeners.ForEach(l => l()); }
		}
	}
}
