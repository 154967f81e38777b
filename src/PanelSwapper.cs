/*
 * Puts a page's texture on its panel when its id matches the page being shown, and a blank texture
 * otherwise. When there are at least two slideshow images and both panels are set, it also
 * cross-fades through them. firstPanel shows the current image while secondaryPanel fades in the
 * next one. refresh starts or stops the slideshow, and update must run each frame to advance it.
 */
using UnityEngine;

public class PanelSwapper
{
	private const float FADE_TIME = 0.5f;
	private const float SHOW_TIME = 2.5f;
	
	public GUIEd_Object panel;
	
	public GUIEd_Object firstPanel;
	public GUIEd_Object secondaryPanel;
	
	public int panelSwapperId;
	
	public string resourceLocation;
	public string blankResourceLocation;
	
	public string[] slideshowResourceLocations;
	
	
	private float currentFadeTime = FADE_TIME;
	private float currentShowTime = SHOW_TIME;
	
	/// <summary>
	/// -1 means no slideshow is running, and update then does nothing.
	/// </summary>
	private int currentSlideShowIdx = -1;
	
	public PanelSwapper ()
	{
	}
	
	public void refresh( int pageToShow )
	{
		if(slideshowResourceLocations != null && slideshowResourceLocations.Length > 1 && firstPanel != null && secondaryPanel != null)
		{
			if (panelSwapperId == pageToShow)
			{
				currentSlideShowIdx = 0;
				ScreenManagerBase.changeGUIObjectTexture(firstPanel, slideshowResourceLocations[currentSlideShowIdx]);
				ScreenManagerBase.changeGUIObjectTexture(secondaryPanel, slideshowResourceLocations[currentSlideShowIdx + 1]);
				
				secondaryPanel._object.alphaInShader = 0;
				
				currentFadeTime = FADE_TIME;
				currentShowTime = SHOW_TIME;
			}
			else
			{
				currentSlideShowIdx = -1;
				ScreenManagerBase.changeGUIObjectTexture(firstPanel, blankResourceLocation);
				ScreenManagerBase.changeGUIObjectTexture(secondaryPanel, blankResourceLocation);
			}
		}
		
		// The single-panel swap runs independently of the slideshow branch above.
		if ( resourceLocation == null || resourceLocation.Length == 0 || panel == null ) 
		{
			return;
		}
		
		if (panelSwapperId == pageToShow)
		{
			ScreenManagerBase.changeGUIObjectTexture(panel, resourceLocation);
		}
		else
		{
			ScreenManagerBase.changeGUIObjectTexture(panel, blankResourceLocation);
		}
	}
	
	public void update ()
	{
		if(currentSlideShowIdx == -1 || firstPanel == null || secondaryPanel == null)
		{
			return;
		}
		
		// Each cycle fades the next image in over FADE_TIME, then steps both indices with alpha
		// reset to 0, so the faded-in image now sits on firstPanel, then holds for SHOW_TIME. With
		// 3 images the pairs go 0/1, 1/2, 2/0, 0/1.
		if (currentFadeTime > 0)
		{
			currentFadeTime -= Time.deltaTime;
			
			if (currentFadeTime <= 0)
			{
				currentSlideShowIdx = (currentSlideShowIdx + 1)%slideshowResourceLocations.Length;
				int nextSlideShowIdx = (currentSlideShowIdx + 1)%slideshowResourceLocations.Length;
				
				ScreenManagerBase.changeGUIObjectTexture(firstPanel, slideshowResourceLocations[currentSlideShowIdx]);
				ScreenManagerBase.changeGUIObjectTexture(secondaryPanel, slideshowResourceLocations[nextSlideShowIdx]);
				
				secondaryPanel._object.alphaInShader = 0;
			}
			else
			{
				// Example: with 0.25 s of fade left, alpha is 1 - 0.25/0.5 = 0.5.
				secondaryPanel._object.alphaInShader = Mathf.Clamp01(1f - (currentFadeTime / FADE_TIME));
			}
			
		}
		else if (currentShowTime > 0)
		{
			currentShowTime -= Time.deltaTime;
			
			if (currentShowTime <= 0)
			{
				currentFadeTime = FADE_TIME;
				currentShowTime = SHOW_TIME;
			}
		}
	}
}
