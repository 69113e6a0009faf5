using System;
using UnityEngine;

/// <summary>Shows an array's elements in the inspector under the names of an enum's members.</summary>
public class NamedArrayAttribute : PropertyAttribute
{
	public readonly string[] names;

	public NamedArrayAttribute(Type enumType)
	{
		names = Enum.GetNames(enumType);
	}
}
