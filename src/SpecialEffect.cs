using UnityEngine;

/// <summary>
/// A status effect an attack sets off with decimalChance, or on armour a resistance of that
/// chance. Active on an actor, ACID, FIRE and VIRUS take strength health a second, FREEZE slows by
/// strength as a decimal (1 stops), each for duration seconds; KNOCK_BACK pushes once with
/// strength.
/// </summary>
[System.Serializable]
public class SpecialEffect {
	public ESpecialType specialType;
	public float decimalChance;
	public float duration = 3f;
	public float strength = 5f;
	
	[System.NonSerialized]
	public float timeRemaining;
	
	/// <summary>
	/// Rolls the chance against the target's resistance of the same type; returns the active copy
	/// to keep on the target, or null.
	/// </summary>
	public SpecialEffect tryStartEffect(Actor target, Vector3 direction) {
		float chance = decimalChance;
		if (target.armourEffects != null && target.armourEffects.specialResistances != null) {
			foreach (SpecialEffect resistance in target.armourEffects.specialResistances) {
				if (resistance.specialType == specialType) {
					chance *= 1 - Mathf.Clamp01(resistance.decimalChance);
				}
			}
		}
		if (chance <= 0 || Random.value >= chance) {
			return null;
		}
		if (specialType == ESpecialType.KNOCK_BACK) {
			target.applyForce(direction, strength, true, false);
			return null;
		}
		SpecialEffect active = new SpecialEffect();
		active.specialType = specialType;
		active.duration = duration;
		active.strength = strength;
		active.timeRemaining = duration;
		if (specialType == ESpecialType.FREEZE) {
			target.currentSpeed *= 1 - Mathf.Clamp01(strength);
		}
		return active;
	}
	
	/// <summary>
	/// One frame of the effect on its target; false once it has run its time.
	/// </summary>
	public bool update(Actor target) {
		if (specialType != ESpecialType.FREEZE) {
			target.takeDamage(strength * Time.deltaTime, null, Vector3.zero);
		}
		timeRemaining -= Time.deltaTime;
		return timeRemaining > 0;
	}
	
	public void endEffect(GameObject target) {
		Actor actor = target.GetComponent<Actor>();
		if (specialType == ESpecialType.FREEZE && actor != null) {
			actor.resetSpeed();
		}
	}
}
