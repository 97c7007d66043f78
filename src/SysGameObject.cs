/*
 * Visits a transform and all its descendants depth-first, calling func on each parent before its
 * children; the recursion is as deep as the hierarchy.
 */
using System;
using UnityEngine;

public static class SysGameObject
{
	public static void AllTransformVisit(Transform trans, Action<Transform> func)
	{
		func.Invoke(trans);
        int childCount = trans.childCount;
        for (int i = 0; i < childCount; i++)
		{
			AllTransformVisit(trans.GetChild(i), func);
		}
	}

	public delegate void TransformCheckFunc(Transform trans);
}
