/*
 * Lets the player type a redeem code. OnGUI draws an immediate-mode text field over the position
 * of a GUI-editor text object, and OnSubmit shows a waiting pop-up and sends the cleaned code for
 * redemption. OnSuccessResponse and OnFailResponse switch the pop-up to the matching result.
 */
using UnityEngine;

public class ScreenManagerEnterCodeScreen : ScreenManagerBase
{
	private TopBarManager topBarManager;
	
	private string inputText = string.Empty;
	
	public GUIStyle inputTextFieldStyle;
	
	private GUIEd_Object textField;
	
	private Rect screenBounds;
	
	protected override void initialise()
	{
		base.initialise();
	
		topBarManager = new TopBarManager( _screen.GetGUIObject("titleBar") );
		
		textField = _screen.GetGUIObject("contentPanel/codePanelBG/codeEntryBG/inputTextArea/InputTextField/Text");
	}
	
	protected override void onShow()
	{
		topBarManager.updateCurrency();
		// The bounds are read after a forced refresh. The object's own text becomes a single space
		// because the typed text is drawn by OnGUI.
		textField._object.Refresh(true);
		screenBounds = textField._object.screenBounds;
	
		textField.textid = " ";
		textField.PollTextProperties();
	}
	
	private void OnRefresh()
	{
		onShow();
	}
	
	public void OnSubmit()
	{
		ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.WAITING);
		Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
		
		// No spaces in the code.
		inputText = inputText.Replace(" ", string.Empty);
		
		Facades<BrainUserAccountFacade>.Instance.RedeemCode(inputText.ToUpper(), OnSuccessUpdateTopBar);
	}
	
	private void OnSuccessUpdateTopBar()
	{
		topBarManager.updateCurrency();
	}
	
	public void OnSuccessResponse()
	{
		ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.REDEEM_CODE_SUCESS);
		Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
	}
	
	public void OnFailResponse()
	{
		ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.REDEEM_CODE_FAIL);
		Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
	}
	
	public void OnTextEntered()
	{
		
	}
	
	public void OnGUI()
	{
		// Nothing is drawn while the screen is hidden or a pop-up is showing. The input is
		// upper-cased again on every frame.
		if(!isVisible || ScreenManagerQuestionPopUp.Instance.isShowing())
		{
			return;
		}
		
		inputText = GUI.TextField(screenBounds, inputText.ToUpper(), inputTextFieldStyle);
	}
}
