// Stand-in for the Unity editor's inspector as ButtonDrawer uses it (CustomPropertyDrawer,
// PropertyDrawer, SerializedObject, SerializedProperty, GUI.Button, Rect, GUIContent), and for the
// inspector window itself (Inspector.Draw). Written from those callers; it is not Unity.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CustomPropertyDrawer : Attribute
	{
		internal Type type;

		public CustomPropertyDrawer(Type type)
		{
			this.type = type;
		}
	}

	public abstract class PropertyDrawer
	{
		public PropertyAttribute attribute { get; internal set; }

		public virtual void OnGUI(Rect position, SerializedProperty property, GUIContent label)
		{
		}
	}

	public class SerializedObject
	{
		public UnityEngine.Object targetObject { get; private set; }

		public SerializedObject(UnityEngine.Object obj)
		{
			targetObject = obj;
		}
	}

	public class SerializedProperty
	{
		public SerializedObject serializedObject { get; internal set; }
	}

	/// <summary>
	/// The inspector window: draws each field of the target that carries a PropertyAttribute
	/// through the drawer made for that attribute, which is looked for beside the target's class.
	/// GUI.Button answers true for the label named by press alone.
	/// </summary>
	public static class Inspector
	{
		public static void Draw(UnityEngine.Object target, string press)
		{
			GUI.pressed = press;
			float y = 0f;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (FieldInfo field in target.GetType().GetFields(flags))
			{
				foreach (PropertyAttribute attr in field.GetCustomAttributes(typeof(PropertyAttribute), true))
				{
					Type drawer = target.GetType().Assembly.GetTypes().FirstOrDefault(t =>
						t.GetCustomAttributes(typeof(CustomPropertyDrawer), false).Any(d => ((CustomPropertyDrawer)d).type == attr.GetType()));
					if (drawer == null)
					{
						continue;
					}
					PropertyDrawer d = (PropertyDrawer)Activator.CreateInstance(drawer);
					d.attribute = attr;
					d.OnGUI(new Rect(0f, y, 300f, 18f), new SerializedProperty { serializedObject = new SerializedObject(target) }, new GUIContent(field.Name));
					y += 18f;
				}
			}
			GUI.pressed = null;
		}
	}
}

namespace UnityEngine
{
	// Nothing is laid out, so a Rect and a GUIContent keep nothing.
	public struct Rect
	{
		public Rect(float x, float y, float width, float height)
		{
		}
	}

	public class GUIContent
	{
		public GUIContent(string text)
		{
		}
	}

	public static class GUI
	{
		internal static string pressed;

		public static bool Button(Rect position, string text)
		{
			return text == pressed;
		}
	}
}
