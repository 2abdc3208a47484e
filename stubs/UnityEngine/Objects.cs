/*
 * Stand-in for the Unity engine (not Unity): objects, components and transforms, with only the
 * members that the game's scripts call. Destroy is deferred to the end of the engine's phase; a
 * destroyed object, its components and its children then compare equal to null, as in Unity.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		internal bool dead, doomed;

		internal virtual bool Dead => dead;

		static bool IsNull(Object o) => (object)o == null || o.Dead;

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.doomed)
				return;
			obj.doomed = true;
			Engine.doomed.Add(obj);
		}

		public static void DestroyObject(Object obj) => Destroy(obj);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var source = original as GameObject;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, active = source.active };
			foreach (var component in source.components)
			{
				if (component is Transform)
					continue;
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour behaviour)
					behaviour.started = false;
				copy.components.Add(clone);
			}
			copy.transform.localScale = source.transform.localScale;
			copy.transform.position = position;
			return copy as T;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool active = true;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy => !Dead && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (var component in components)
				if (component is T found && !component.Dead)
					return found;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			var found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.children.Count; i++)
				found = transform.children[i].gameObject.GetComponentInChildren<T>();
			return found;
		}

		public T GetComponentInParent<T>() where T : Component
		{
			var found = GetComponent<T>();
			return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
		}

		public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		internal override bool Dead => dead || gameObject.Dead;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class Transform : Component
	{
		Vector3 local;
		Vector3 scale = new Vector3(1, 1, 1);
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 eulerAngles { get; set; }
		public Vector3 localPosition { get => local; set => local = value; }
		public Vector3 localScale { get => scale; set => scale = value; }

		// Parents scale and move their children; they do not turn them.
		internal Vector3 lossyScale => parentTransform == null ? scale : Vector3.Multiply(parentTransform.lossyScale, scale);

		public Vector3 position
		{
			get => parentTransform == null ? local : parentTransform.position + Vector3.Multiply(parentTransform.lossyScale, local);
			set => local = parentTransform == null ? value : Vector3.Divide(value - parentTransform.position, parentTransform.lossyScale);
		}

		public Transform parent { get => parentTransform; set => SetParent(value); }

		public void SetParent(Transform newParent)
		{
			var worldPosition = position;
			var worldScale = lossyScale;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			scale = newParent == null ? worldScale : Vector3.Divide(worldScale, newParent.lossyScale);
			position = worldPosition;
		}

		public Transform GetChild(int index) => children[index];

		// Turns the position about the point in the xy-plane: anticlockwise for Vector3.forward.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			float turn = axis.z < 0 ? -angle : angle;
			float radians = turn * Mathf.PI / 180f;
			var offset = position - point;
			position = point + new Vector3(offset.x * Mathf.Cos(radians) - offset.y * Mathf.Sin(radians), offset.x * Mathf.Sin(radians) + offset.y * Mathf.Cos(radians), offset.z);
			eulerAngles += new Vector3(0, 0, turn);
		}
	}
}
