/*
 * Builds and evaluates uniform Catmull-Rom splines through Vector3 points. GenerateControlPoints
 * pads a path at each end, using wrapped points for a closed path, so every segment has the four
 * control points Interpolate needs. Interpolate, GetDistance and the InterpolateRotation overloads
 * then take that padded array and a t from 0 to 1 over the whole path. One shared instance is
 * created lazily.
 */
using UnityEngine;

public class Vector3Spline : AbstractSpline<Vector3> {
	private Vector3Spline () {}
	
	private static Vector3Spline _instance = null;

	public override Vector3[] GenerateControlPoints(Vector3[] path, bool closedPath) { 

		Vector3[] controlPoints;
		int numberOfPoints = path.Length;
		if( closedPath ) {
			controlPoints = new Vector3[numberOfPoints + 3];
			for (int i = 0; i < numberOfPoints; i++) {
				controlPoints[i + 1] = path[i];
			}
			// Closed path: the first pad copies the last path point and the two trailing pads
			// repeat the first two. So 4 path points give 7 control points and 4 segments, the
			// last one running back to the start.
			controlPoints[0] = controlPoints[numberOfPoints];
			controlPoints[numberOfPoints + 1] = controlPoints[1];
			controlPoints[numberOfPoints + 2] = controlPoints[2];
		} else {
			controlPoints = new Vector3[numberOfPoints + 2];
			for (int i = 0; i < numberOfPoints; i++) {
				controlPoints[i + 1] = path[i];
			}
			// Open path: each end point is reflected through its neighbour, so the curve starts at
			// the first path point and ends at the last.
			controlPoints[0] = 2.0f * controlPoints[1] - controlPoints[2];
			controlPoints[numberOfPoints + 1] = 2.0f * controlPoints[numberOfPoints] - controlPoints[numberOfPoints - 1];
		}
		return controlPoints;
	}

	public override float GetDistance(Vector3[] controlPoints, bool closedPath, float t1, float t2, int subdivisions) {
        if (subdivisions <= 0) {
            return Vector3.Distance(Interpolate(controlPoints, closedPath, t1),  Interpolate(controlPoints, closedPath, t2));
        }
        float increment = (t2 - t1) / subdivisions;
        float distance = 0.0f;
        // When t2 is below t1 the increment is negative, the loop never runs, and the result is 0.
        while( t1 < t2 ) {
			distance += Vector3.Distance(Interpolate(controlPoints, closedPath, t1), Interpolate(controlPoints, closedPath, t1 + increment));
            t1 += increment;
        }
        return distance;
	}

	public override Vector3 Interpolate (Vector3[] controlPoints, bool closedPath, float t) {
        if (closedPath) {
            if (t > 1 || t < 0) {
                t -= Mathf.Floor(t);
            }
        }
        int numSections = controlPoints.Length - 3;
        // Maps t to a segment index and a local u. With 4 segments, t = 0.6 gives segment 2 and u
        // = 0.4, while t = 1 is clamped into segment 3 with u = 1, its end point.
        int currPt = Mathf.Min(Mathf.FloorToInt(t * (float) numSections), numSections - 1);
        currPt = Mathf.Clamp(currPt, 0, numSections - 1);
        float u = t * (float) numSections - (float) currPt;
        Vector3 a = controlPoints[currPt]; 
        Vector3 b = controlPoints[currPt + 1]; 
        Vector3 c = controlPoints[currPt + 2]; 
        Vector3 d = controlPoints[currPt + 3];
        Vector3 interpolatedValue = 0.5f * ( (-a + 3.0f * b - 3.0f * c + d) * (u * u * u)
		                                 + (2.0f * a - 5.0f * b + 4.0f * c - d) * (u * u) 
		                                 + (-a + c) * u + 2.0f * b );
        return interpolatedValue;
    }

	public virtual Quaternion InterpolateRotation(Vector3[] controlPoints, bool closedPath, float t) {
		// The heading is the direction between points just either side of t. Near the ends of an
		// open path, one point falls outside 0 to 1 and comes from the end segment's extrapolated
		// cubic.
		Vector3 lookupPrev = Interpolate(controlPoints, closedPath, t - 0.00001f);
		Vector3 lookupNext = Interpolate(controlPoints, closedPath, t + 0.00001f);
		return Quaternion.LookRotation(lookupNext - lookupPrev);
	}

	public virtual Quaternion InterpolateRotation(Vector3[] positionControlPoints, Vector3[] upVectorControlPoints, bool closedPath, float t) {
		Vector3 lookupPrev = Interpolate(positionControlPoints, closedPath, t - 0.00001f);
		Vector3 lookupNext = Interpolate(positionControlPoints, closedPath, t + 0.00001f);
		Vector3 lookupUpVector = Interpolate (upVectorControlPoints, closedPath, t);
		Quaternion interpolatedValue = Quaternion.LookRotation(lookupNext - lookupPrev, lookupUpVector);
		return interpolatedValue;
	}

	public virtual Quaternion InterpolateRotation(Vector3[] positionControlPoints, float[] bankingControlPoints, bool closedPath, float t) {
		Vector3 lookupPrev = Interpolate(positionControlPoints, closedPath, t - 0.00001f);
		Vector3 lookupNext = Interpolate(positionControlPoints, closedPath, t + 0.00001f);
		float lookupBanking = AngularInterpolation.instance.Interpolate(bankingControlPoints, closedPath, t);
		// The interpolated banking value is applied after the heading as a roll in degrees about
		// the local forward axis.
		Quaternion interpolatedValue = Quaternion.LookRotation(lookupNext - lookupPrev) * Quaternion.Euler(0, 0, lookupBanking);
		return interpolatedValue;
	}

	public static Vector3Spline instance { get { 
			if (_instance == null) _instance = new Vector3Spline();
			return _instance; }}
}
