// Stand-in for Unity's rendering, animation, audio and 2D physics components (engine stand-in): they hold their values and draw/play nothing; a Rigidbody2D moves by its velocity each frame (a dynamic one falls by gravity; no collisions); Physics2D ray and point queries test the colliders' world boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		Material mat;
		public Material material { get { return mat ?? (mat = new Material((Shader)null) { name = "Default-Material" }); } set { mat = value; } }
		/// <summary>
		/// Only one material is kept: the getter gives a one-element array and the setter keeps
		/// just the first entry, unlike Unity, where a renderer holds one material per submesh.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { material = value?.FirstOrDefault(); } }
		/// <summary>
		/// These bounds are the transform's scale centred on its position and take no mesh into
		/// account, unlike Unity, which uses the rendered mesh's bounds.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public override Bounds bounds => sprite == null ? new Bounds(transform.position, Vector3.zero) : new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.lossyScale));
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time { get; set; } = 5; }
	public class CanvasRenderer : Component
	{
		Color color = Color.white;
		public void SetAlpha(float a) => color.a = a;
	}
	public class Mesh : Object { public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one); }
	public class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	// ---- animation: states are only named ----
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string state { get; private set; }
		public void SetBool(string name, bool v) => parameters[name] = v;
		public void SetTrigger(string name) => parameters[name] = true;
		/// <summary>
		/// Play records the state name at once and ignores layer and normalizedTime, and the
		/// parameters set above never change the state, unlike Unity, where the controller's
		/// transitions read them.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
	}

	// ---- particles ----
	public class ParticleSystem : Component
	{
		internal bool playing;
		internal Color startColorValue = Color.white;
		public void Play(bool withChildren = true) { playing = true; if (withChildren) foreach (var p in Kids()) p.playing = true; }
		public void Stop(bool withChildren = true) { playing = false; if (withChildren) foreach (var p in Kids()) p.playing = false; }
		IEnumerable<ParticleSystem> Kids() => GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);
		public MainModule main => new MainModule(this);
		public struct MinMaxGradient { public Color color { get; set; } public MinMaxGradient(Color c) { color = c; } public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c); }
		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			public MinMaxGradient startColor { get { return ps.startColorValue; } set { ps.startColorValue = value.color; } }
		}
	}

	// ---- audio ----
	public class AudioClip : Object { public float length { get; set; } = 1; }
	public class AudioSource : Behaviour
	{
		bool playing; float since;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying => playing && (loop || clip == null || Time.unscaledTime - since < clip.length);
		public void Play() { playing = true; since = Time.unscaledTime; }
		public void Stop() => playing = false;
	}

	// ---- 2D physics: bodies move by their velocity; triggers and ray queries use the colliders' world boxes ----
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	[Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public RigidbodyType2D bodyType { get; set; }
		public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
		public float mass { get; set; } = 1;
		public RigidbodyConstraints2D constraints { get; set; }
		public void AddForce(Vector2 f) => velocity += f * Time.fixedDeltaTime / mass;
		/// <summary>
		/// Sleep does nothing in this stub, unlike Unity, which puts the body to sleep until
		/// something wakes it.
		/// </summary>
		public void Sleep() { }
	}
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		internal virtual Vector2 LocalSize => Vector2.one;
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y), 0));
			}
		}
		/// <summary>
		/// A circle is treated as its bounding square here, so this test, ray queries and triggers
		/// all count the square's corners, unlike Unity, which tests the circle itself.
		/// </summary>
		public bool OverlapPoint(Vector2 p) { var b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
	}
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; internal override Vector2 LocalSize => size; }
	public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; internal override Vector2 LocalSize => new Vector2(radius * 2, radius * 2); }
	public struct Collision2D { public Collider2D collider { get; internal set; } public GameObject gameObject => collider?.gameObject; }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		static IEnumerable<Collider2D> Colliders(int mask) => Engine.FindAll(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);

		// Ray against each collider's world box (slab test); a zero direction tests the origin point.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit2D>();
			var d = direction.normalized;
			foreach (var c in Colliders(layerMask))
			{
				var b = c.bounds; float tmin = 0, tmax = distance;
				bool hit = true;
				for (int i = 0; i < 2 && hit; i++)
				{
					float o = origin[i], v = d[i], lo = b.min[i], hi = b.max[i];
					if (Math.Abs(v) < 1e-9f) { if (o < lo || o > hi) hit = false; continue; }
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
					if (tmin > tmax) hit = false;
				}
				if (hit) hits.Add(new RaycastHit2D { collider = c, point = origin + d * tmin, distance = tmin });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// Triggers: each frame, collider pairs whose world boxes overlap (one a trigger, one with a Rigidbody2D) get OnTriggerEnter2D/Stay2D/Exit2D.
		internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static void Step()
		{
			// Bodies that are not static move by their velocity along the axes not frozen; dynamic ones fall by Unity's default gravity.
			foreach (Rigidbody2D rb in Engine.FindAll(typeof(Rigidbody2D), false))
			{
				if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += new Vector2(0, -9.81f) * Time.deltaTime;
				if (rb.bodyType == RigidbodyType2D.Static || (rb.velocity.x == 0 && rb.velocity.y == 0)) continue;
				Vector3 p = rb.transform.position; Vector2 d = rb.velocity * Time.deltaTime;
				rb.transform.position = new Vector3((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0 ? p.x : p.x + d.x, (rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0 ? p.y : p.y + d.y, p.z);
			}
			var cs = Engine.FindAll(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled).Select(c => (c, b: c.bounds, rb: c.attachedRigidbody)).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					var (a, ab, ar) = cs[i]; var (b, bb, br) = cs[j];
					if (!(a.isTrigger || b.isTrigger) || (ar == null && br == null) || (ar != null && ar == br)) continue;
					if (ab.min.x <= bb.max.x && ab.max.x >= bb.min.x && ab.min.y <= bb.max.y && ab.max.y >= bb.min.y) now.Add((a, b));
				}
			foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var p in touching) if (!now.Contains(p) && p.Item1 != null && p.Item2 != null) Send(p, "OnTriggerExit2D");
			touching = now;
		}
		static void Send((Collider2D a, Collider2D b) p, string msg)
		{
			if (p.a != null && p.b != null) Engine.Message(p.a.gameObject, msg, p.b);
			if (p.a != null && p.b != null) Engine.Message(p.b.gameObject, msg, p.a);
		}
	}
}
