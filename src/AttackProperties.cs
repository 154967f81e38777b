/// <summary>
/// Modifiers of an actor's ranged attacks, as decimals added to one: 0.5 makes damage, range or
/// projectile speed one and a half times the weapon's own.
/// </summary>
[System.Serializable]
public class AttackProperties {
	public float rangedAttackDamage;
	public float rangedAttackRange;
	public float rangedAttackProjectileSpeed;
}
