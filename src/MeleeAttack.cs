/// <summary>
/// A close hit: damage, its special effects and how hard it knocks the target back. range is the
/// reach of a swing, or the radius of a death blast.
/// </summary>
[System.Serializable]
public class MeleeAttack {
	public float primaryDamage;
	public float rateOfAttack = 1f;
	public float range = 2f;
	public float knockBackForce = 0.3f;
	public SpecialEffect[] specialEffects;
	
	public MeleeAttack GetClone() {
		return (MeleeAttack)MemberwiseClone();
	}
	
	public float getDPS() {
		return rateOfAttack <= 0 ? primaryDamage : primaryDamage / rateOfAttack;
	}
}
