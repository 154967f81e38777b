/// <summary>
/// A spline through a path of values: control points are made from the path once, then read at
/// t from 0 (the path's start) to 1 (its end, or back at the start when closed).
/// </summary>
public abstract class AbstractSpline<T> {
	public abstract T[] GenerateControlPoints(T[] path, bool closedPath);
	public abstract float GetDistance(T[] controlPoints, bool closedPath, float t1, float t2, int subdivisions);
	public abstract T Interpolate(T[] controlPoints, bool closedPath, float t);
}
