/*
 * Depth-first searches of a transform hierarchy by name or tag, a helper that rounds to a grid,
 * and store and image URL properties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;

public class Utils
{
	public static Transform searchByName(Transform target, string name)
	{
		// The node itself is checked before its children, so the first pre-order match is
		// returned, or null if none.
		if (target.name == name)
			return target;

		for (int i = 0; i < target.childCount; i++)
		{
			Transform res = searchByName(target.GetChild(i), name);
			if (res != null)
				return res;
		}
		return null;
	}

	public static List<Transform> searchAllByTag(Transform target, string tag)
	{
		List<Transform> res = new List<Transform>();
		// Collects the target and every descendant with the tag, in pre-order.
		if (target.tag == tag)
			res.Add(target);

		for (int i = 0; i < target.childCount; i++)
		{
			List<Transform> result = searchAllByTag(target.GetChild(i), tag);
			if (result.Count > 0)
				res.AddRange(result);
		}
		return res;
	}

	public static Transform searchByTag(Transform target, string tag)
	{
		if (target.tag == tag)
			return target;

		for (int i = 0; i < target.childCount; i++)
		{
			Transform res = searchByTag(target.GetChild(i), tag);
			if (res != null)
				return res;
		}
		return null;
	}

	public static float normolizeValue(float s, float l)
	{
		// Rounds s to the nearest multiple of l. Example: s 1.0 and l 0.64 give 1.5625, which
		// rounds to 2, so the result is 1.28. Halves round to the even integer, and an l of zero
		// yields NaN.
		return l * Mathf.Round(s / l);
	}

    public static String GOOGLE_PLAY_URL 
    {
        get
        {
            // Built from the app's bundle identifier, so it points at this app's own store page.
            return "http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
        }
    }

    public static String IMAGE_URL
    {
        get
        {
            return "https://media.example/promo_image.png";
        }
    }


}
