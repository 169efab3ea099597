// Stand-in for Unity's object model: Object (with Unity's null for destroyed objects), GameObject,
// Component, Behaviour, MonoBehaviour, Transform, RectTransform and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || o == null && destroyed; }
		public override int GetHashCode() { return id; }

		public static T Instantiate<T>(T original) where T : Object
		{
			// This stub casts the original to GameObject, so passing a component throws
			// InvalidCastException. Unity instead clones the component's whole GameObject and
			// returns the matching component of the copy.
			GameObject g = StandInHost.clone((GameObject)(Object)original);
			g.transform.position = ((GameObject)(Object)original).transform.position;
			g.transform.rotation = ((GameObject)(Object)original).transform.rotation;
			return (T)(Object)g;
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject g = StandInHost.clone((GameObject)(Object)original);
			g.transform.SetParent(parent, false);
			return (T)(Object)g;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject g = StandInHost.clone((GameObject)(Object)original);
			g.transform.position = position;
			g.transform.rotation = rotation;
			return (T)(Object)g;
		}

		public static void Destroy(Object obj, float t = 0f) { StandInHost.destroyLater(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? ((Component)target).gameObject;
			g.transform.root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, keep;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			StandInHost.objects.Add(this);
			attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			foreach (Type t in types)
				if (t != typeof(RectTransform)) AddComponent(t);
		}

		void attach(Component c) { c.go = this; components.Add(c); }

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (destroyed || value == active) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) StandInHost.activated(this);
			if (was && !activeInHierarchy) StandInHost.deactivated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			StandInHost.created(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray();
		}

		public bool CompareTag(string t) { return tag == t; }
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { StandInHost.sendAll(this, methodName, value); }

		public static GameObject FindGameObjectWithTag(string t)
		{
			GameObject[] all = FindGameObjectsWithTag(t);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that no live, active object carries gives an empty array here. Unity throws
		/// instead when the tag is not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string t)
		{
			return StandInHost.objects.FindAll(g => !g.destroyed && g.tag == t && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				// This stub sends only OnEnable. Setting enabled to false sends nothing, while
				// Unity calls OnDisable on an awake behaviour whose object is active.
				if (value && this is MonoBehaviour m && m.awoken && go.activeInHierarchy) StandInHost.send(m, "OnEnable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return StandInHost.startCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { StandInHost.invoke(this, methodName, time); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Coroutine { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			// With worldPositionStays set, this stub restores only world position and rotation and
			// leaves localScale as it was. Unity also adjusts the local scale to keep the world
			// scale.
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 l = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? l : parentTransform.TransformPoint(l);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(localRotation) * ((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPosition);
			return new Vector3(div(l.x, localScale.x), div(l.y, localScale.y), div(l.z, localScale.z));
		}

		static float div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
			else rotation = Quaternion.Euler(eulers) * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8f) { } }
	public class MinAttribute : Attribute { public MinAttribute(float min) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
