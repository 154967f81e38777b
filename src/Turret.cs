using UnityEngine;

/// <summary>
/// A gun placed by an item on the player's side: it stands still, shoots the nearest enemy in
/// sight and falls apart after lifeTime seconds.
/// </summary>
public class Turret : CombatAI {
	public float lifeTime = 20f;
	private float timeLeft;
	
	public override void init() {
		base.init();
		isMovingEnabled = false;
		timeLeft = lifeTime;
	}
	
	protected override void Update() {
		base.Update();
		if (isDead) {
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			die();
		}
	}
}
