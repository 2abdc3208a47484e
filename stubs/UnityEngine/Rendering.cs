/*
 * Stand-in for the Unity engine (not Unity): assets, renderers and orthographic cameras. There is
 * no art: Resources.Load gives a blank placeholder of the asked type for any path (a sprite is 1 x 1
 * unit), one instance per path, and nothing is drawn. A renderer's bounds are its sprite's size
 * times the world scale; it is visible when they meet the view of an enabled camera.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Clear() => loaded.Clear();

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!loaded.TryGetValue(path, out var asset))
			{
				asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
				asset.name = path;
				loaded[path] = asset;
			}
			return asset;
		}

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => Resources.Load("shader:" + name, typeof(Shader)) as Shader;
	}

	public class Material : Object
	{
		public Shader shader { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public class GUISkin : Object
	{
		public GUIStyle button { get; } = new GUIStyle();
		public GUIStyle box { get; } = new GUIStyle();
		public GUIStyle label { get; } = new GUIStyle();
	}

	public class Sprite : Object
	{
		internal Vector3 size => new Vector3(1, 1, 0);
	}

	public class RuntimeAnimatorController : Object
	{
	}

	// Plays nothing: there is no art to animate.
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1;

		public void Play(string stateName)
		{
		}
	}

	public class Renderer : Component
	{
		public Material material { get; set; }

		internal virtual Vector3 size => Vector3.zero;

		public Bounds bounds => new Bounds(transform.position, Vector3.Multiply(size, transform.lossyScale));

		public bool isVisible => size.x != 0 && Camera.All().Exists(c => c.enabled && c.Sees(bounds));
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public int sortingOrder { get; set; }

		internal override Vector3 size => sprite == null ? Vector3.zero : sprite.size;
	}

	// Orthographic: the view is 2 x orthographicSize high and Screen.width/height times that wide.
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;

		public static Camera main => All().Find(c => c.enabled && c.gameObject.tag == "MainCamera");

		internal static List<Camera> All() => Engine.objects.FindAll(o => o.activeInHierarchy && o.GetComponent<Camera>() != null).ConvertAll(o => o.GetComponent<Camera>());

		float UnitsPerPixel => 2 * orthographicSize / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3((position.x - Screen.width / 2f) * UnitsPerPixel, (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);

		internal bool Sees(Bounds b)
		{
			var view = new Bounds(transform.position, new Vector3(Screen.width * UnitsPerPixel, Screen.height * UnitsPerPixel, 0));
			return b.min.x <= view.max.x && b.max.x >= view.min.x && b.min.y <= view.max.y && b.max.y >= view.min.y;
		}
	}
}
