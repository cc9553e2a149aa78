/*
 * Hands out a different string on each call by incrementing a static counter.
 */
using UnityEngine;

public static class UniqueAnimationId
{
	private static ulong s_id;

	public static string Get()
	{
		s_id++;
		return "ANIMATION_ID_" + s_id;
	}
}
