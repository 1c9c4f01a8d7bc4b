using System;
using UnityEngine;

/// <summary>
/// Only marks fields, and several may be stacked on one field, each describing its own button.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public sealed class ButtonAttribute : PropertyAttribute {
	#region Constructors (1) 

	/// <summary>
	/// Function and Name are stored as given; the params array may be empty but is never null when
	/// called with the params form.
	/// </summary>
	public ButtonAttribute(string function, string name, params object[] parameters) {
		Function = function;
		Name = name;
		Parameters = parameters;
	}

	#endregion Constructors 

	#region Properties (3) 

	/// <summary>
	/// Gets the name of the function.
	/// </summary>
	/// <value>The name of the function.</value>
	public string Function {
		get;
		private set;
	}

	/// <summary>
	/// Gets the name of the button.
	/// </summary>
	/// <value>The name of the button.</value>
	public string Name {
		get;
		private set;
	}

	/// <summary>
	/// Gets the parameters.
	/// </summary>
	/// <value>The parameters.</value>
	public object[] Parameters {
		get;
		private set;
	}

	#endregion Properties 
}
