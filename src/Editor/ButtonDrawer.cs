using UnityEngine;
using UnityEditor;
using System.Reflection;

/// <summary>
/// Draws a ButtonAttribute as a button labelled Name; pressing it calls the method named Function,
/// with Parameters, on the object shown.
/// </summary>
[CustomPropertyDrawer( typeof(ButtonAttribute) )]
public class ButtonDrawer : PropertyDrawer
{
	public override void OnGUI( Rect position, SerializedProperty property, GUIContent label )
	{
		ButtonAttribute button = (ButtonAttribute)attribute;
		if( GUI.Button( position, button.Name ) ) {
			object target = property.serializedObject.targetObject;
			MethodInfo method = target.GetType().GetMethod( button.Function, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
			method.Invoke( target, button.Parameters );
		}
	}
}
