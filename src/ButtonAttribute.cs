using System;
using UnityEngine;

/// <summary>
/// This attribute can be used on a field in a script. In the inspector
/// a button will be shown with the given name, and when this button is pressed
/// the named function will be called.
/// </summary>
[AttributeUsage( AttributeTargets.Field, Inherited = true, AllowMultiple = true )]
public sealed class ButtonAttribute : PropertyAttribute
{
    /// <summary>
    /// Function is the name of the method to call, Name is the button label, and Parameters are
    /// passed to that method.
    /// </summary>
    public string 	Function { get; private set; }
    public string 	Name { get; private set; }
    public object[] Parameters { get; private set; }

    public ButtonAttribute( string function, string name, params object[] parameters )
    {
        this.Function = function;
        this.Name = name;
        this.Parameters = parameters;
    }
}
