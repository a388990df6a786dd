/*
 * Adds a Copy extension that returns a new Vector3 with the same x, y and z.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

public static class Extenstions 
{
	public static Vector3 Copy(this Vector3 source)
	{
		return  new Vector3 {
			x = source.x,
			y = source.y,
			z = source.z
		};
	}
}
