using UnityEngine;

/// <summary>
/// The boss health bar: shown while a boss is tracked, its "HealthBar" as wide as the boss's share
/// of its starting health.
/// </summary>
public class BossHudManager
{
	private GUIEd_Object _bossHud;
	private GUIEd_Object _healthBar;
	private float _fullWidth;
	private DragonBolt _boss;

	public BossHudManager(GUIEd_Object bossHud)
	{
		_bossHud = bossHud;
		_healthBar = bossHud.GetGUIObject("HealthBar");

		if (_healthBar != null)
		{
			_fullWidth = _healthBar.widthAsPixels;
		}
	}

	public void onHUDShown()
	{
		_bossHud.isActive = _boss != null;
	}

	public void showBossHud(DragonBolt boss)
	{
		_boss = boss;
		_bossHud.isActive = true;
		update();
	}

	public void update()
	{
		if (_boss == null)
		{
			if (_bossHud.isActive)
			{
				_bossHud.isActive = false;
			}
			return;
		}

		if (_healthBar != null)
		{
			_healthBar.widthAsPixels = _fullWidth * Mathf.Clamp01(_boss.currentHealth / (float)_boss.startingHealth);
			_healthBar.PollBounds();
		}
	}
}
