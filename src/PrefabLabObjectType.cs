/// <summary>
/// A one-value enum: Old, which is therefore also its zero default.
/// </summary>
public enum PrefabLabObjectType {
	Old
}
