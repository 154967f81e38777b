/// <summary>
/// The kinds of status effect an attack can carry and an armour can resist.
/// </summary>
public enum ESpecialType {
	ACID,
	FIRE,
	VIRUS,
	FREEZE,
	KNOCK_BACK
}
