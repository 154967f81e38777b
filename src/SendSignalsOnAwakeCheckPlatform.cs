/*
 * At startup, lowers quality settings and switches to a low-memory loading scene on devices with
 * under 380 MB. On Android, it also makes sure the main expansion (OBB) file is present before
 * sending the launch signals. If the file is already local, the signals go out at once; otherwise
 * a fetch starts, and PostFetchOBB polls each second until downloadFinished sets _hasObb. When the
 * fetch cannot start, OnGUI draws a black full-screen panel with a localised retry message, and
 * regaining focus reruns Awake to try again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LangAndTexture
{
	public string langCode;
	public Texture2D messageTexture;
}

public class SendSignalsOnAwakeCheckPlatform : MonoBehaviour
{
	/// <summary>
	/// Static, so the value is shared by all instances once any of them finds low memory.
	/// </summary>
	public static bool IS_IPOD_MODE = false;

	public static string OBB_META_ROOT = "http://203.0.113.20/Downloads/lhfba";
	private const string TRY_AGAIN_EN = "PLEASE CONNECT TO THE INTERNET AND TRY AGAIN";

	public SceneLoader sceneLoader;
	public SignalSender signals;
	public bool _fetchingOBB = false;
	public bool _hasObb = false;
	public bool _downloadFailed = false;
	public bool _isFrench = false;
	public TextAsset fr_try_again;

	private Texture2D blackTexture;
	private GUIStyle failStyle;

	private string _expPath;

	private string textToDisplay = string.Empty;
	private  Vector2 labelSize = new Vector2(1024,600) ;

	Vector2 expectedScreenSize = new Vector2(1024,600);

	private void Awake()
	{
		// optimize quality settings here as we do changes on start up otherwise changes are scene based
		
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		QualitySettings.antiAliasing = 0;
		QualitySettings.vSyncCount = 0;
		QualitySettings.maxQueuedFrames = 0;
		
		if (SystemInfo.systemMemorySize < 380)
		{
			IS_IPOD_MODE = true;
			sceneLoader.levelName = "LoadingIPod";
		}

		// OBB150 stuff
		if (GooglePlayDownloader.RunningOnAndroid())
		{
			_expPath = GooglePlayDownloader.GetExpansionFilePath();

			if (_expPath != null)
			{
				Debug.Log("Obb Downloader: expansion path = " + _expPath);
			
				string main_path = GooglePlayDownloader.GetMainOBBPath(_expPath);//check local folder
				string meta_path = GooglePlayDownloader.GetMainOBBMetaPath(OBB_META_ROOT, _expPath);//hard coded link
				Debug.Log((main_path == null) ? " NOT AVAILABLE" : main_path.Substring(_expPath.Length));
			
				if(main_path == null)
				{
					Debug.Log("Fetching OBB ... (meta path is [" + meta_path + "])");
					// A false result from FetchOBB skips the polling coroutine and turns on the
					// retry screen set up below.
					_downloadFailed = (!GooglePlayDownloader.FetchOBB(meta_path, OBB_META_ROOT));
					if(!_downloadFailed)
						StartCoroutine(PostFetchOBB());
				}
				else
					signals.SendSignals(this);
			}
			else
			{
				Debug.LogWarning("Obb Downloader: no expansion file path found");
			}
		}
		
		if(_downloadFailed)
		{
			LoadingBarGUITexture.doShowBar = false;
			// Kept across reruns of Awake, so each focus regain reuses the same 1x1 texture.
			if (blackTexture == null) blackTexture = new Texture2D(1,1);
			blackTexture.SetPixel(0,0,Color.black);
			blackTexture.Apply();
			
			failStyle = new GUIStyle();
			failStyle.wordWrap = true;
			failStyle.normal.textColor = Color.white;
			failStyle.alignment = TextAnchor.MiddleCenter;
			// Font size follows screen width: a 1024 px wide screen gives 24.
			failStyle.fontSize = Mathf.RoundToInt(0.0234375f * Screen.width); //7 at 300

			_isFrench = (LocalisationFacade.LookUp_OUR_LocalisationLanguageCode(Application.systemLanguage) == "FR");
			
			textToDisplay = (_isFrench) ? fr_try_again.ToString() : TRY_AGAIN_EN;
			
			Debug.LogWarning("Text to Display [" + textToDisplay + "]");
		}
	}
	
	public void downloadFailed(string errorMessage)
	{
		// Quits the application outright, unlike a fetch that cannot start, which shows the retry
		// screen instead.
		Debug.Log("Obb Downloader: Download failed, closing. Message [" + errorMessage + "]");
		Application.Quit();
	}
	
	public void downloadFinished(string message)
	{
		// The only place this flag is set; PostFetchOBB sees it on its next one-second poll and
		// sends the signals.
		_hasObb = true;
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		// Only regaining focus while the failure screen is up reruns Awake, which repeats the
		// platform checks and the fetch attempt.
		if(!hasFocus || !_downloadFailed)
			return;
		
		Awake();
	}

	protected IEnumerator PostFetchOBB()
	{
		do
		{
			// Waits before the first check, so the signals go out at least one second after the
			// fetch begins.
			yield return new WaitForSeconds(1.0f);
			Debug.Log("Waiting for OBB ... ");
		}
		while (!_hasObb);
		
		Debug.Log("Fetching OBB done, sending launch signals.");
		signals.SendSignals(this);
	}
	
	public void OnGUI()
	{
		if(!_downloadFailed)
			return;
		
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),blackTexture);
		
		// labelSize equals expectedScreenSize, so the scaled box always matches the screen: a
		// 1280x720 screen gives a 1280x720 rect at the origin.
		float x = labelSize.x * (Screen.width / expectedScreenSize.x);
		float y = labelSize.y * (Screen.height / expectedScreenSize.y);
		Rect labelRect = new Rect((Screen.width - x) * 0.5f,(Screen.height - y) * 0.5f,x,y);
		GUI.color = Color.white;
		GUI.Label(labelRect,textToDisplay,failStyle);
	}
}
