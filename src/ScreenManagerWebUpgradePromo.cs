/// <summary>
/// Shows a promo screen with a title bar, a localised "play more" label and a large image. onShow
/// refreshes the currency and title and loads the promo texture into the inner panel; onHide swaps
/// in the black texture before the base hide, so the large texture is assigned only while the
/// screen is shown.
/// </summary>
public class ScreenManagerWebUpgradePromo : ScreenManagerBase
{
    private const string BIG_ASS_IMAGE_RESOURCE_LOCATION= "webPromoScreen";
	
	private TopBarManager topBarManager;
	private GUIEd_Object bigAssImageObject;
	private GUIEd_Object playMoreLbl;
	
	protected override void initialise() {
		base.initialise();

		playMoreLbl= _screen.GetGUIObject("backgroundPanel/playMoreLbl");
		bigAssImageObject= _screen.GetGUIObject("backgroundPanel/innerImagePanel");
		topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
	}
	
	protected override void onShow()
	{
		topBarManager.updateCurrency();
		playMoreLbl.textid= Facades<LocalisationFacade>.Instance.GetString("WebUpgrade/PlayMore");
		playMoreLbl.PollTextProperties();
		topBarManager.titleText = Facades<LocalisationFacade>.Instance.GetString("WebUpgrade/Title");
		
		changeGUIObjectTexture(bigAssImageObject, BIG_ASS_IMAGE_RESOURCE_LOCATION);
    }
	
	protected override void onHide() {
		
		changeGUIObjectTexture(bigAssImageObject, BLACK_TEXTURE_RESOURCES_LOCATION);
		
        base.onHide();
    }
	 private void OnRefresh()
    {
        onShow();
    }
}
