// Stand-in for the Unity engine's scene objects (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, coroutines) and its frame loop (Engine), with only what the
// scripts in src/ call. Written from those callers; it is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool a_null = ReferenceEquals(a, null) || a.destroyed;
			bool b_null = ReferenceEquals(b, null) || b.destroyed;
			return (a_null || b_null) ? a_null == b_null : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Clones a GameObject; the prefabs that Resources.Load gives hold nothing but their name.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			return new GameObject(original.name + "(Clone)");
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject g = obj as GameObject;
			Component com = obj as Component;
			obj.destroyed = true;
			if (!ReferenceEquals(g, null))
			{
				foreach (Transform child in g.transform.children.ToArray())
				{
					DestroyImmediate(child.gameObject);
				}
				foreach (Component c in g.components)
				{
					c.destroyed = true;
				}
				Engine.objects.Remove(g);
			}
			if (!ReferenceEquals(com, null))
			{
				com.gameObject.components.Remove(com);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.Live<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name) : this(name, true)
		{
		}

		// An asset (a prefab) is not part of the scene.
		internal GameObject(string name, bool in_scene)
		{
			this.name = name;
			AddComponent<Transform>();
			if (in_scene)
			{
				Engine.objects.Add(this);
			}
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		internal bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// The component wakes at the next frame, not here.
		/// </summary>
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.name = name;
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> ret = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				ret.AddRange(components.OfType<T>());
				foreach (Transform child in transform.children)
				{
					ret.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
				}
			}
			return ret.ToArray();
		}

		/// <summary>
		/// Calls the method of that name on every MonoBehaviour of this object, whatever its access.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
			{
				Engine.Call(b, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		private Transform mParent;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (mParent != null)
				{
					mParent.children.Remove(this);
				}
				mParent = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Vector3 e = localRotation.eulerAngles;
			localRotation = Quaternion.Euler(new Vector3(e.x + xAngle, e.y + yAngle, e.z + zAngle));
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake;
		internal bool started;

		/// <summary>
		/// Runs the routine to its first yield at once; the frame loop runs the rest.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			if (c.MoveNext())
			{
				Engine.routines.Add(c);
			}
			return c;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		private IEnumerator routine;
		internal int frame;
		internal float resume;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool MoveNext()
		{
			if (!routine.MoveNext())
			{
				return false;
			}
			// null waits one frame; WaitForSeconds waits that long.
			frame = Engine.frame;
			WaitForSeconds w = routine.Current as WaitForSeconds;
			resume = Engine.time + (w == null ? 0f : w.seconds);
			return true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// The player loop that Unity runs: the start (example/) and the tests call Load, then Frame.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static int frame;
		internal static float time;

		/// <summary>
		/// True once Application.Quit has run: the loop has ended.
		/// </summary>
		public static bool IsQuit { get; private set; }

		/// <summary>
		/// Starts a new scene: every object of the last one goes, and time starts at 0.
		/// </summary>
		public static void Load()
		{
			Quit();
			IsQuit = false;
			frame = 0;
			time = 0f;
			Application.targetFrameRate = -1;
		}

		internal static void Quit()
		{
			foreach (GameObject g in objects.ToArray())
			{
				Object.DestroyImmediate(g);
			}
			routines.Clear();
			IsQuit = true;
		}

		/// <summary>
		/// One frame: Awake for every behaviour not yet awake, then Start, Update, the coroutines,
		/// then time and the playing audio move on.
		/// </summary>
		public static void Frame()
		{
			if (IsQuit)
			{
				return;
			}
			frame++;
			Time.unscaledDeltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

			List<MonoBehaviour> woken;
			while ((woken = Live<MonoBehaviour>().Where(b => !b.awake).ToList()).Count > 0)
			{
				foreach (MonoBehaviour b in woken)
				{
					b.awake = true;
					Call(b, "Awake");
				}
			}
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
			{
				if (b.enabled && !b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
			{
				if (b.enabled && b.started)
				{
					Call(b, "Update");
				}
			}
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.owner.destroyed)
				{
					routines.Remove(c);
				}
				else if (c.frame < frame && time >= c.resume && !c.MoveNext())
				{
					routines.Remove(c);
				}
			}

			time += Time.unscaledDeltaTime;
			foreach (AudioSource s in Live<AudioSource>())
			{
				s.Advance(Time.unscaledDeltaTime);
			}
		}

		// The components of type T on active objects of the scene.
		internal static List<T> Live<T>()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		// Finds a message by name whatever its access, in the class or a base class.
		internal static void Call(MonoBehaviour b, string name, object value = null)
		{
			if (b.destroyed)
			{
				return;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				if (m == null)
				{
					continue;
				}
				try
				{
					m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { value });
				}
				catch (TargetInvocationException e)
				{
					// As in Unity, an exception in a message is logged and the frame goes on.
					Debug.LogError(e.InnerException);
				}
				return;
			}
		}
	}
}
