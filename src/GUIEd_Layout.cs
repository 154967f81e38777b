using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor host of the GUI layout: the font packs text objects pick from, and the hook that
/// rebuilds the fonts when localisation loads outside play mode.
/// </summary>
[ExecuteInEditMode]
public class GUIEd_Layout : MonoBehaviour
{
	public static GUIEd_Layout Instance;

	public List<FontPack> fonts = new List<FontPack>();

	void Awake()
	{
		Instance = this;

		if (!Application.isPlaying)
		{
			LocalisationFacade.StaticInitialise(this);
		}
	}

	public void OnLocalisationLoaded()
	{
		GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;

		if (layout != null)
		{
			layout.OnLocalisationLoaded(true);
		}
	}
}
