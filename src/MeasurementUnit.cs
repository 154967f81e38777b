/// <summary>
/// Unit of a GUIEd_Object offset or size: pixels as written, or a fraction of the parent's size.
/// </summary>
public enum MeasurementUnit
{
	Pixels,
	Percent
}
