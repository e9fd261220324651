// Stand-in for the Unity engine: Transform in 2D (rotation about z only), with the world position
// worked out from the parents' position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		Self
	}

	public class Transform : Component
	{
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		internal float angle;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } }

		float worldAngle { get { return angle + (parentT is null ? 0 : parentT.worldAngle); } }
		Vector3 lossyScale { get { return parentT is null ? localScale : Scale(localScale, parentT.lossyScale, false); } }

		public Vector3 position
		{
			get { return parentT is null ? localPosition : parentT.position + Turn(Scale(localPosition, parentT.lossyScale, false), parentT.worldAngle); }
			set { localPosition = parentT is null ? value : Scale(Turn(value - parentT.position, -parentT.worldAngle), parentT.lossyScale, true); }
		}

		// z kept in 0..360
		public Vector3 eulerAngles
		{
			get { return new Vector3(0, 0, (worldAngle % 360 + 360) % 360); }
			set { angle = value.z - (parentT is null ? 0 : parentT.worldAngle); }
		}

		public Vector3 up { get { return Turn(new Vector3(0, 1, 0), worldAngle); } }

		static Vector3 Turn(Vector3 v, float degrees)
		{
			float r = degrees * Mathf.PI / 180, c = Mathf.Cos(r), s = Mathf.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}

		static Vector3 Scale(Vector3 v, Vector3 s, bool divide)
		{
			return divide ? new Vector3(v.x / s.x, v.y / s.y, v.z / s.z) : new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
		}

		internal void Attach(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}

		// Keeps the world position, rotation and scale.
		public void SetParent(Transform p)
		{
			Vector3 pos = position, scale = lossyScale;
			float a = worldAngle;
			Attach(p);
			position = pos;
			angle = a - (p is null ? 0 : p.worldAngle);
			localScale = p is null ? scale : Scale(scale, p.lossyScale, true);
		}

		/// <summary>
		/// Only z turns the object here; x and y are ignored, where Unity would rotate about those
		/// axes as well.
		/// </summary>
		public void Rotate(float x, float y, float z) { angle += z; }

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		// In the object's own rotation.
		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position = position + Turn(translation, worldAngle);
		}

		// Inactive children too; paths like "logo2/title".
		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t is null)
					return null;
			}
			return t;
		}

		// Itself and its active children, depth first.
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found)
		{
			if (!gameObject.activeInHierarchy)
				return;
			foreach (Component c in gameObject.components)
				if (c is T t)
					found.Add(t);
			foreach (Transform child in children)
				child.Collect(found);
		}
	}
}
