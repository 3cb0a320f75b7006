/*
 * Copies one component's state onto another by reflection. GetCopyOf returns null if the runtime
 * types differ. Otherwise it copies writable properties and instance fields declared on that exact
 * type, and skips properties whose setters throw. AddComponent adds a new T and then fills it.
 * CopyComponent adds by the original's runtime type and copies only public instance fields,
 * inherited ones included.
 */
using UnityEngine;
using System;
using System.Reflection;

public static class GameObjectExtension
{
	public static T GetCopyOf<T> (this Component comp, T other) where T : Component
	{
		Type type = comp.GetType ();
		if (type != other.GetType ())
		{
			return null;
		}
		
		// DeclaredOnly leaves base-class members uncopied.
		BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		
		PropertyInfo[] properties = type.GetProperties (flags);
		foreach (PropertyInfo property in properties)
		{
			if (property.CanWrite)
			{
				try
				{
					property.SetValue (comp, property.GetValue (other, null), null);
				}
				catch
				{
				}
			}
		}
		
		FieldInfo[] fields = type.GetFields (flags);
		foreach (FieldInfo field in fields)
		{
			field.SetValue (comp, field.GetValue (other));
		}
		
		return comp as T;
	}
	
	public static T AddComponent<T> (this GameObject go, T toAdd) where T : Component
	{
		// On a type mismatch this returns null, but the added component remains.
		return go.AddComponent<T> ().GetCopyOf (toAdd);
	}
	
	public static T CopyComponent<T> (T original, GameObject destination) where T : Component
	{
		Type type = original.GetType ();
		Component copy = destination.AddComponent (type);
		
		FieldInfo[] fields = type.GetFields (BindingFlags.Public | BindingFlags.Instance);
		foreach (FieldInfo field in fields)
		{
			field.SetValue (copy, field.GetValue (original));
		}
		
		return copy as T;
	}
}
