/*
 * Adds IsInRange to float: true when min < value <= max.
 */
using UnityEngine;

public static class Helpers 
{	
	public static bool IsInRange(this float value, float min, float max)
	{
		if(min < value && value <= max) return true;
		
		return false;
	}
}
