using UnityEngine;

public class MathHelper {
	/// <summary>
	/// Signed angle in degrees, positive when Cross(v1, v2) points along normal.
	/// </summary>
	public static float GetAngle(Vector3 v1, Vector3 v2, Vector3 normal) {
		float arctan = Mathf.Atan2(Vector3.Dot(normal, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2));
		return arctan * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Straight ahead gives an infinite radius, returned as infinite distance. Example: radius 10
	/// over 90 degrees gives about 15.71.
	/// </summary>
	public static float GetArcDistance(Vector3 originPosition, Quaternion originRotation, Vector3 destinationPosition) {
		float radius = GetCircleRadius(originPosition, originRotation, destinationPosition);
		if(float.IsInfinity(radius) || float.IsNaN(radius)) {
			return float.PositiveInfinity;
		}
		Vector3 circleCenter = GetCircleCenter(originPosition, originRotation, destinationPosition);
		float arcAngle = Vector3.Angle(originPosition - circleCenter, destinationPosition - circleCenter);
		// A destination behind the heading is reached over the longer arc.
		if (Vector3.Dot(originRotation * Vector3.forward, destinationPosition - originPosition) < 0) {
			arcAngle = 360 - arcAngle;
		}
		return 2 * Mathf.PI * radius * arcAngle / 360.0f;
	}

	public static Vector3 GetCircleCenter(Vector3 originPosition, Quaternion originRotation, Vector3 destinationPosition) {
		float radius = GetCircleRadius(originPosition, originRotation, destinationPosition);
		// The centre lies on the side the destination turns to: right for a positive angle about up.
		// Mathf.Sign(0) is 1, so a destination dead ahead uses the positive side.
		float sign = Mathf.Sign(GetAngle(originRotation * Vector3.forward, destinationPosition - originPosition, originRotation * Vector3.up));
		Vector3 circleCenter = originPosition + originRotation * Vector3.right * sign * radius;
		return circleCenter;
	}

	public static float GetCircleRadius(Vector3 originPosition, Quaternion originRotation, Vector3 destinationPosition) {
		// The circle touches the heading at the origin and passes through the destination, so the
		// chord is twice the radius times the sine: distance 10 at 30 degrees gives 10, at 90 degrees 5.
		float angle = (Mathf.Deg2Rad) * Vector3.Angle(originRotation * Vector3.forward, destinationPosition - originPosition);
		return Mathf.Abs(Vector3.Distance(originPosition, destinationPosition) / (2 * Mathf.Sin(angle)));
	}

	public static float GetCircleRadius(float maxSpeed, float grip, float gravity) {
		// From v^2 / r = grip * gravity, e.g. 20, 1, 10 gives 40.
		return Mathf.Abs(maxSpeed * maxSpeed / (grip * gravity));
	}

	public static float GetMaxSpeed(float radius, float grip, float gravity) {
		if (float.IsInfinity(radius) || float.IsNaN(radius)) {
			// Capped so a straight line still gives a finite speed, e.g. grip 1, gravity 10 gives
			// about 316.
			radius = 10000.0f;
		}
		return Mathf.Sqrt(Mathf.Abs(radius * grip * gravity));
	}

	public static float GetMaxSpeed(Vector3 originPosition, Quaternion originRotation, Vector3 destinationPosition, float destinationSpeed, float grip, float deceleration, float gravity) {
		float radius = GetCircleRadius(originPosition, originRotation, destinationPosition);
		float arcDistance = GetArcDistance(originPosition, originRotation, destinationPosition);
		// An infinite arc makes the second term infinite, so the curve limit wins; never below 1.
		return Mathf.Max(1.0f, Mathf.Min(GetMaxSpeed(radius, grip, gravity), destinationSpeed + arcDistance * deceleration));
	}
}
