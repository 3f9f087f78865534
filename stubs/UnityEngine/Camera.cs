// Stand-in for Unity's UnityEngine.Camera (engine stand-in): holds its values; screen/world conversions use orthographic math on the 1080x1920 screen; Render draws nothing.
using System.Linq;

namespace UnityEngine
{

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var all = Engine.FindAll(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToList();
				// With no enabled camera tagged MainCamera, this stub returns the first enabled
				// camera of any tag, unlike Unity, which returns null.
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}
		public float orthographicSize { get; set; } = 5;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth => (int)(Screen.width * rect.width);
		public int pixelHeight => (int)(Screen.height * rect.height);
		public float aspect { get; set; } = (float)Screen.width / Screen.height;
		public void Render() { }

		float HalfH => orthographicSize;
		float HalfW => orthographicSize * aspect;
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x / pixelWidth - 0.5f) * 2 * HalfW, c.y + (p.y / pixelHeight - 0.5f) * 2 * HalfH, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3(((w.x - c.x) / (2 * HalfW) + 0.5f) * pixelWidth, ((w.y - c.y) / (2 * HalfH) + 0.5f) * pixelHeight, w.z - c.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
		public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
	}

}
