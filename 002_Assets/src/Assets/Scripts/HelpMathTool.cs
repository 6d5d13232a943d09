/*
 * Static geometry helpers: a 2D segment intersection test, Bezier evaluation by repeated linear
 * interpolation with a sampled length estimate, and the combined world bounds of a GameObject's
 * renderers.
 */
using UnityEngine;
using System.Collections.Generic;

public static class HelpMathTool
{
	// Find out if there is an intersection between the two lines (if they are not parallel)
	// AND if that intersection actually happens on both line segments.
	public static bool FasterLineSegmentIntersection (Vector2 Line1P1, Vector2 Line1P2, Vector2 Line2P1, Vector2 Line2P2)
	{
		Vector2 a = Line1P2 - Line1P1;
		Vector2 b = Line2P1 - Line2P2;
		Vector2 c = Line1P1 - Line2P1;
		// e is the cross-product denominator; it is zero for parallel or collinear lines, which
		// count as no hit. The crossing sits at d/e along the first segment and g/e along the
		// second. Each must lie in [0,1], tested against 0 and e by e's sign to avoid division,
		// endpoints included. Example: (0,0)-(2,2) against (0,2)-(2,0) gives e=-8, d=-4, g=-4, so
		// both ratios are 0.5 and the result is true.
		float e = a.y * b.x - a.x * b.y;
		float d = b.y * c.x - b.x * c.y;
		bool intersects = true;
		float g = a.x * c.y - a.y * c.x;

		float aProd = e;

		if (e == 0 || aProd == 0) {
			intersects = false;
		} else {
			//check lineSegment
			if (e > 0) {
				if (d < 0 || d > e) {
					intersects = false;
				}
			} else {
				if (d > 0 || d < e) {
					intersects = false;
				}
			}

			if (intersects && aProd > 0) {
				if (g < 0 || g > aProd) {
					intersects = false;
				}
			} else {
				if (g > 0 || g < aProd) {
					intersects = false;
				}
			}
		}
		return intersects;
	}

	public static Vector3 GetBezierPoint (Vector3[] points, float progess)
	{
		if (points.Length == 0)
			return Vector3.zero;

		progess = Mathf.Clamp01 (progess);

		Vector3[] newPoints = points.Clone () as Vector3[];

		// Each pass replaces n points with n-1 interpolated ones, so a cubic's four points reach
		// one after three passes.
		while (newPoints.Length > 1) {
			newPoints = LerpPoints (newPoints, progess);
		}
		return newPoints [0];
	}

	public static Vector3[] LerpPoints (Vector3[] points, float t)
	{
		if (points.Length <= 1)
			return points;

		Vector3[] lerpPoints = new Vector3[points.Length - 1];
		for (int i = 0; i < lerpPoints.Length; i++) {
			lerpPoints [i] = Vector3.Lerp (points [i], points [i + 1], t);
		}

		return lerpPoints;
	}

	public static float GetBezierLength (Vector3[] points)
	{
		return GetBezierLength (points, 0.01f);
	}

	public static float GetBezierLength (Vector3[] points, float delta)
	{

		List<Vector3> progPoints = new List<Vector3> ();
		// Samples run past 1 so the last step still reaches the end point despite float drift, and
		// GetBezierPoint clamps any overshoot to 1. The length is the sum of chord distances
		// between consecutive samples.
		for (float prog = 0; prog <= 1f + delta; prog += delta) {
			progPoints.Add (GetBezierPoint (points, prog));
		}

		float totalLength = 0;
		for (int idx = 0; idx < progPoints.Count - 1; idx++) {
			totalLength += Vector3.Distance (progPoints [idx], progPoints [idx + 1]);
		}

		return totalLength;
	}

	public static Bounds GetWorldRenderBound (GameObject gameObject)
	{
		Bounds bound = new Bounds ();
		bound.SetMinMax (new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue), new Vector3 (float.MinValue, float.MinValue, float.MinValue));
		Renderer[] renders = gameObject.GetComponentsInChildren<Renderer> ();
		foreach (Renderer r in renders) {
			bound.SetMinMax (Vector3.Min (bound.min, r.bounds.min), Vector3.Max (bound.max, r.bounds.max));
		}
		return bound;
	}
}
