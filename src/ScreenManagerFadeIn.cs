/*
 * Draws a full-screen fade overlay by driving the shader alpha of a background image. FADE_OUT
 * raises alpha from 0 to 1 and FADE_IN lowers it from 1 to 0, each taking FADE_TIME seconds of
 * real time. The static NextFadeType picks the direction in onShow, and fadeIn or fadeOut restart
 * the fade. Instance finds the scene object on first use and initialises it.
 */
using UnityEngine;

public class ScreenManagerFadeIn : ScreenManagerBase
{
	private GUIObjectImageData backgroundImageData;
	
	private const float FADE_TIME = .5f;
	
	private static ScreenManagerFadeIn _instance;
	
	private float currentAlpha = 1;
	
	private MeshRenderer _screenRenderer;
	
	private bool doWaitFrame = false;
	
	public static FadeType NextFadeType = FadeType.FADE_OUT;
	
	public static ScreenManagerFadeIn Instance 
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(ScreenManagerFadeIn)) as ScreenManagerFadeIn;
				
				if(_instance != null)
				{
					_instance.initialise();
				}	
			}
						
			return _instance;
		}
	}
	
	public float currentFadeAlpha
	{
		get { return currentAlpha; }
		// Clamped to 0..1. The shader is only updated once initialise has found the image.
		set { 
			currentAlpha = Mathf.Clamp01(value);
			if(backgroundImageData != null) {
				backgroundImageData.alphaInShader = currentAlpha;
			}
		}
	}
	
	protected override void initialise()
	{
		// Set before the isInitialised check, so a repeated call still registers this object.
		_instance = this;
		
		if(isInitialised)
		{
			return;
		}
		
		backgroundImageData = _screen.GetGUIObject("Background")._object.imageData;
		_screenRenderer = _screen.GetComponentInChildren<MeshRenderer>();
		
		base.initialise();
	}
	
	protected override void showFadeIn()
	{
	}
	
	protected override void onShow()
	{
		if(NextFadeType == FadeType.FADE_OUT) 
		{
			fadeOut();
		}
		else
		{
			fadeIn();
		}
	}
	
	public void fadeIn()
	{
		NextFadeType = FadeType.FADE_IN;
		currentAlpha = 1f;
		reset();
	}
	
	public void fadeOut()
	{
		NextFadeType = FadeType.FADE_OUT;
		currentAlpha = 0f;
		reset();
	}

	private void reset()
	{
		backgroundImageData.alphaInShader = currentAlpha;
		// Makes updateScreen hold the starting alpha for one frame.
		doWaitFrame = true;
	}
	
	protected override void updateScreen()
	{
		if( doWaitFrame || (NextFadeType == FadeType.FADE_OUT && currentAlpha >= 1) || (NextFadeType == FadeType.FADE_IN && currentAlpha <= 0))
		{
			doWaitFrame = false;
			return;
		}
		
		// Alpha moves by 1/0.5 = 2 per real second, so a 0.05 s frame moves it 0.1.
		currentAlpha = Mathf.Clamp01( currentAlpha + 
			AudioFacade.REAL_DELTA_TIME / FADE_TIME * (NextFadeType == FadeType.FADE_IN ? -1 : 1) );
		
		backgroundImageData.alphaInShader = currentAlpha;
		
		// The renderer is switched off only once a fade-in is fully clear, so the finished overlay
		// stops drawing.
		if(currentAlpha <= 0 && NextFadeType == FadeType.FADE_IN)
		{
			_screenRenderer.enabled = false;
		}
		else
		{
			_screenRenderer.enabled = true;
		}
		
	}
}
