/*
 * A single shared instance is used. GenerateControlPoints unwraps the angles so that neighbours
 * never differ by more than 180 degrees, then pads each end. Interpolate evaluates four
 * neighbouring points per section. GetDistance sums the absolute change between samples. Results
 * stay unwrapped, so they can lie outside 0 to 360.
 */
using UnityEngine;

/// <summary>
/// Catmull-Rom spline over angles in degrees, such as banking: each control point is taken the
/// short way round from the one before, so 350 then 10 turns 20 degrees, not 340.
/// </summary>
public class AngularInterpolation : AbstractSpline<float> {
	private AngularInterpolation() {}
	
	private static AngularInterpolation _instance = null;
	
	public static AngularInterpolation instance {
		get {
			if (_instance == null) _instance = new AngularInterpolation();
			return _instance;
		}
	}
	
	/// <summary>
	/// Laid out as Vector3Spline does: open paths mirror their ends, closed ones wrap round.
	/// </summary>
	public override float[] GenerateControlPoints(float[] path, bool closedPath) {
		int numberOfPoints = path.Length;
		float[] unwrapped = new float[numberOfPoints];
		for (int i = 0; i < numberOfPoints; i++) {
			// For example, 350, 10, 30 becomes 350, 370, 390.
			unwrapped[i] = i == 0 ? path[0] : unwrapped[i - 1] + shortestTurn(unwrapped[i - 1], path[i]);
		}
		float[] controlPoints;
		if (closedPath) {
			controlPoints = new float[numberOfPoints + 3];
			for (int i = 0; i < numberOfPoints; i++) {
				controlPoints[i + 1] = unwrapped[i];
			}
			// The start angle is reached again from the last point the short way. For 350, 370,
			// 390 this gives 350.
			float closing = unwrapped[numberOfPoints - 1] + shortestTurn(unwrapped[numberOfPoints - 1], unwrapped[0]);
			// The padding before the start repeats the closing step backwards, and the point after
			// closing repeats the first step, so the loop joins smoothly.
			controlPoints[0] = unwrapped[0] - (closing - unwrapped[numberOfPoints - 1]);
			controlPoints[numberOfPoints + 1] = closing;
			controlPoints[numberOfPoints + 2] = closing + (controlPoints[2] - controlPoints[1]);
		} else {
			controlPoints = new float[numberOfPoints + 2];
			for (int i = 0; i < numberOfPoints; i++) {
				controlPoints[i + 1] = unwrapped[i];
			}
			// Each open end reflects its neighbour through the end point.
			controlPoints[0] = 2.0f * controlPoints[1] - controlPoints[2];
			controlPoints[numberOfPoints + 1] = 2.0f * controlPoints[numberOfPoints] - controlPoints[numberOfPoints - 1];
		}
		return controlPoints;
	}
	
	private static float shortestTurn(float from, float to) {
		// C# % keeps the sign of the dividend, so the turn lies in (-360, 360) before these checks
		// bring it into [-180, 180].
		float turn = (to - from) % 360f;
		if (turn > 180f) {
			turn -= 360f;
		} else if (turn < -180f) {
			turn += 360f;
		}
		return turn;
	}
	
	public override float GetDistance(float[] controlPoints, bool closedPath, float t1, float t2, int subdivisions) {
		// Zero or fewer subdivisions give only the net change between t1 and t2.
		if (subdivisions <= 0) {
			return Mathf.Abs(Interpolate(controlPoints, closedPath, t2) - Interpolate(controlPoints, closedPath, t1));
		}
		float increment = (t2 - t1) / subdivisions;
		float distance = 0.0f;
		while (t1 < t2) {
			distance += Mathf.Abs(Interpolate(controlPoints, closedPath, t1 + increment) - Interpolate(controlPoints, closedPath, t1));
			t1 += increment;
		}
		return distance;
	}
	
	public override float Interpolate(float[] controlPoints, bool closedPath, float t) {
		// A closed t wraps, so 1.25 reads as 0.25.
		if (closedPath && (t > 1 || t < 0)) {
			t -= Mathf.Floor(t);
		}
		int numSections = controlPoints.Length - 3;
		// With 4 sections, t = 0.6 gives section 2 with u = 0.4, and t = 1 gives section 3 with u
		// = 1.
		int currPt = Mathf.Clamp(Mathf.FloorToInt(t * numSections), 0, numSections - 1);
		float u = t * numSections - currPt;
		float a = controlPoints[currPt];
		float b = controlPoints[currPt + 1];
		float c = controlPoints[currPt + 2];
		float d = controlPoints[currPt + 3];
		return 0.5f * ((-a + 3.0f * b - 3.0f * c + d) * (u * u * u)
		             + (2.0f * a - 5.0f * b + 4.0f * c - d) * (u * u)
		             + (-a + c) * u + 2.0f * b);
	}
}
