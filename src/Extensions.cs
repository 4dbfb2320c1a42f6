/*
 * Adds Next and Previous to enum values, stepping in Enum.GetValues order and stopping at the ends
 * instead of wrapping. Non-enum structs throw ArgumentException.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using Component = UnityEngine.Component;

public static class Extensions
{
	public static T Next<T>(this T src) where T : struct
	{
		if (!typeof(T).IsEnum) throw new ArgumentException(String.Format("Argumnent {0} is not an Enum", typeof(T).FullName));
		
		T[] Arr = (T[])System.Enum.GetValues(src.GetType());
		int j = Array.IndexOf<T>(Arr, src) + 1;
		// At the last value j equals Length, so that value is returned again.
		return (Arr.Length==j) ? Arr[j-1] : Arr[j];
	}
	
	public static T Previous<T>(this T src) where T : struct
	{
		if (!typeof(T).IsEnum) throw new ArgumentException(String.Format("Argumnent {0} is not an Enum", typeof(T).FullName));
		
		T[] Arr = (T[])System.Enum.GetValues(src.GetType());
		int j = Array.IndexOf<T>(Arr, src) - 1;
		if(j < 0) j = 0;
		return (Arr.Length == j) ? Arr[0] : Arr[j];
	}
}
