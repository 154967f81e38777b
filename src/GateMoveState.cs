/// <summary>
/// Four values: OUT and IN, with MOVING_IN and MOVING_OUT between them.
/// </summary>
public enum GateMoveState {
	OUT,
	MOVING_IN,
	IN,
	MOVING_OUT
}
