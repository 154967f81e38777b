/*
 * Shows the BossSplat panel with the boss's name for three seconds, but only while the HUD is
 * shown; Refresh combines both conditions.
 */
using UnityEngine;

/// <summary>
/// The boss introduction on the HUD: the "BossSplat" panel with the boss's name for a few seconds.
/// </summary>
public class BossIntroManager
{
	private const float SPLAT_TIME = 3.0f;

	private GUIEd_Object _splat;
	private GUIEd_Object _nameLabel;
	private float _timeLeft;
	private bool _hudShown;

	public BossIntroManager(GUIEd_Screen hud)
	{
		_splat = hud.GetGUIObject("BossSplat");

		if (_splat != null)
		{
			_nameLabel = _splat.GetGUIObject("BossName");
			// The panel starts hidden until a boss is announced.
			_splat.isActive = false;
		}
	}

	public void onHudShow()
	{
		_hudShown = true;
		Refresh();
	}

	public void onHudHide()
	{
		_hudShown = false;
		Refresh();
	}

	public void showBossSplat(GameObject boss)
	{
		if (_nameLabel != null)
		{
			// Drops the "(Clone)" suffix that Unity adds to the names of instantiated objects.
			_nameLabel.textid = boss.name.Replace("(Clone)", string.Empty);
			_nameLabel.PollTextProperties();
		}

		_timeLeft = SPLAT_TIME;
		Refresh();
	}

	public void hideBossSplat()
	{
		_timeLeft = 0;
		Refresh();
	}

	public void update()
	{
		// The countdown runs even while the HUD is hidden, so a HUD shown late displays the splat
		// only for the time that is left.
		if (_timeLeft > 0)
		{
			_timeLeft -= Time.deltaTime;
			Refresh();
		}
	}

	private void Refresh()
	{
		if (_splat != null)
		{
			_splat.isActive = _hudShown && _timeLeft > 0;
		}
	}
}
