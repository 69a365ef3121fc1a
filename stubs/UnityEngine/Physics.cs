// Stand-in for Unity's physics and camera: box colliders as axis-aligned boxes from the transform,
// Physics.Raycast with a layer mask, OnTriggerEnter sent to both objects when two enabled colliders
// begin to overlap and one is a trigger, and Camera.ScreenPointToRay for an orthographic camera:
// the screen spans 2 x orthographicSize units high around the camera, and the ray runs along the
// camera's forward axis. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual void GetBox(out Vector3 min, out Vector3 max)
		{
			min = max = transform.position;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void GetBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			Vector3 e = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			min = c - e;
			max = c + e;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class LayerMask
	{
		private static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		/// <summary>Built-in names keep Unity's numbers; every other name gets the next free layer.</summary>
		public static int NameToLayer(string layerName)
		{
			// Unknown names are added as a new layer here, while Unity returns -1 for a layer name
			// that is not defined.
			int layer = s_Names.IndexOf(layerName);
			if (layer >= 0) return layer;
			s_Names.Add(layerName);
			return s_Names.Count - 1;
		}
	}

	public static class Physics
	{
		private static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { s_Touching.Clear(); }

		private static List<Collider> Active()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.s_Objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (c is Collider && ((Collider)c).enabled && !c.m_Destroyed) list.Add((Collider)c);
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Collider c in Active())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				c.GetBox(out min, out max);
				float distance;
				if (Intersect(ray, min, max, out distance) && distance <= maxDistance && (!hit || distance < hitInfo.distance))
				{
					hit = true;
					hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance };
				}
			}
			return hit;
		}

		private static bool Intersect(Ray ray, Vector3 min, Vector3 max, out float distance)
		{
			float near = 0f, far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// A ray that starts inside a box hits it at distance 0 here, while Unity's Raycast
			// does not detect colliders that contain the ray's origin.
			distance = near;
			return near <= far;
		}

		/// <summary>Sends OnTriggerEnter(other) to both objects of each pair that began to overlap.</summary>
		internal static void CheckTriggers()
		{
			List<Collider> colliders = Active();
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Vector3 aMin, aMax;
				colliders[i].GetBox(out aMin, out aMax);
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// No Rigidbody is required here, while in Unity a trigger event needs a
					// Rigidbody on at least one of the two objects.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					Vector3 bMin, bMax;
					b.GetBox(out bMin, out bMax);
					if (aMax.x < bMin.x || bMax.x < aMin.x || aMax.y < bMin.y || bMax.y < aMin.y || aMax.z < bMin.z || bMax.z < aMin.z) continue;
					touching.Add((a, b));
					if (s_Touching.Contains((a, b))) continue;
					a.gameObject.SendMessageQuiet("OnTriggerEnter", b);
					b.gameObject.SendMessageQuiet("OnTriggerEnter", a);
				}
			}
			s_Touching = touching;
		}

		private static void SendMessageQuiet(this GameObject go, string message, Collider other)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) Engine.Message((MonoBehaviour)c, message, other);
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Ray ScreenPointToRay(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			// The rect field is ignored, so the whole screen maps to the view, unlike Unity, which
			// uses the camera's viewport rectangle.
			Vector3 offset = new Vector3((position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect, (position.y / Screen.height - 0.5f) * 2f * orthographicSize, 0f);
			Quaternion rotation = transform.rotation;
			return new Ray(transform.position + rotation * offset, rotation * Vector3.forward);
		}
	}
}
