/*
 * Runs the in-game HUD screen. initialise binds the named GUI objects once and builds the icon
 * pools. Each onShow sets the portraits, snaps the currency label, decides whether to show the
 * wave banner, empties the tracking icons and calls OnRefresh. Each updateScreen frame then
 * redraws the player and ally health chevrons, counts down the wave banner, eases the currency
 * counter, passes the left stick into the input facade, assigns off-screen indicator icons and
 * polls the item button. The static Instance and the static wave-banner flag let other code reach
 * the HUD and queue a banner before it is shown.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ScreenManagerHUD : ScreenManagerBase
{
    /// <summary>
    /// Assigned at the start of initialise and cleared in OnDestroy, so callers get null before the
    /// HUD initialises and after it is destroyed.
    /// </summary>
    public static ScreenManagerHUD Instance;

    private const string BRAIN_TAG = "Brain";
    private const string ENEMY_TAG = "Enemy";
    private const string PICK_UP_TAG = "Pickup";

    private const string PATH_TO_VISIBILITY_NEURON = "Background";

    private const string PATH_TO_AUTO_FIRE_ON_NEURON = "BottomMenuBar/AutoFireOnButton";
    private const string PATH_TO_AUTO_FIRE_OFF_NEURON = "BottomMenuBar/AutoFireOffButton";

    private const string PATH_TO_LEFT_PAD = "LeftPad";
    private const string PATH_TO_LEFT_STICK = "LeftPad/LeftStick";

    private const string PATH_TO_RIGHT_PAD = "RightPad";
    private const string PATH_TO_RIGHT_STICK = "RightPad/RightStick";

    /// <summary>
    /// The icon path formats pad the index to two digits, and the loops pass i + 1, so the names
    /// are 1-based: index 0 becomes "IconBrain01", index 4 becomes "IconBrain05".
    /// </summary>
    private const string PATH_TO_BRAIN_ICON = "IconBrain{0:D2}";
    private const string PATH_TO_HENCHMAN_ICON = "IconHenchman{0:D2}";
    private const string PATH_TO_PICKUP_ICON = "IconPickup{0:D2}";

    /// <summary>
    /// Pool sizes: at most this many enemy or brain indicators, and NUM_PICKUP_ICONS pickup
    /// indicators, can be on screen at once.
    /// </summary>
    private const int NUM_BRAIN_ICONS = 5;
    private const int NUM_PICKUP_ICONS = 3;

    /// <summary>
    /// Resolved for indices 01 to 15 under Background, and under AllyBackground for the ally format
    /// below.
    /// </summary>
    private const string PATH_TO_HUD_HEALTH_CHEVRON_VISIBILITY_NEURON = "Background/Chevron{0:D2}";
    private const string PATH_TO_HUD_ALLY_HEALTH_CHEVRON_VISIBILITY_NEURON = "AllyBackground/Chevron{0:D2}";
    /// <summary>
    /// Filled in the same loop as the player chevrons and redrawn with the same formula from the
    /// ally's health.
    /// </summary>
    private GUIEd_Object[] allyHealthChevronsVisibilityObjs;

    /// <summary>
    /// Each chevron stands for 1/15 of full health.
    /// </summary>
    private const int NUM_CHEVRONS = 15;

    private GUIEd_Object[] healthChevronsVisibilityObjs;

    private const string PATH_TO_CURRENCY_TEXT_NEURON = "Background/Score";
    private const string PATH_TO_WAVE_NUMBER_LABEL = "WaveInfoPanel/WaveNumberLabel";
    private const string PATH_TO_WAVE_NUMBER_NUMBER_LABEL = "WaveInfoPanel/NumberLabel";
    private const string PATH_TO_ENEMY_NUMBER_LABEL = "AllyBackground/enemyCountLbl";

    /// <summary>
    /// Idle icon pools. Queued icons are hidden; updateTracking and updatePickupTracking dequeue
    /// one when an object needs an indicator and enqueue it again once tracking ends.
    /// </summary>
    private Queue<PickupIconManager> pickupIcons;
    private Queue<IconManager> brainIcons;
    private Queue<IconManager> henchmanIcons;

    /// <summary>
    /// Icons currently tracking an object. Between them, a brain or pickup icon sits either in its
    /// queue or in this list.
    /// </summary>
    private List<PickupIconManager> pickupIconsTracking;
    private List<IconManager> brainIconsTracking;
    private List<IconManager> henchmanIconsTracking;

    private ButtonManager weaponOneImage;
    private ButtonManager weaponTwoImage;

    private ButtonManager itemButton;
    private ItemIcon itemIcon;

    /// <summary>
    /// Every mover added in initialise is updated once per frame from updateScreen, last added
    /// first.
    /// </summary>
    private List<GUIObjectMover> movableObjects;
    private GUIObjectMover playerHud;
    private GUIObjectMover leftStick;
    private GUIObjectMover rightStick;
    private GUIObjectMover bottomBar;
    private GUIObjectMover mainAllyHud;
    private GUIObjectMover waveInfo;

    private GUIEd_Object crossHairsObj;
    private GUIEd_Object rightPadObj;

    private GUIEd_Object itemButtonDisabledVisibilityObj;

    private const float ITEM_BUTTON_DELAY = 0.3f;

    private const float WAVE_INFO_TIME = 2f;
    private GUIEd_Object waveInfoVisibilityObj;
    private GUIEd_Object waveNumberVisibilityObj;
    private GUIEd_Object waveLabelVisibilityObj;
    

    /// <summary>
    /// Static so waveStart can set it without a HUD instance. The next onShow reads it, and
    /// showWaveNumber clears it, so one waveStart produces one banner.
    /// </summary>
    private static bool doShowWaveNumberOnShow = false;


    public static bool DO_MOVE_HUD_IN = true; 
    /// <summary>
    /// Counted down in real time by updateItemButton. Until it reaches zero, the item button
    /// ignores touches and tutorial attack presses are not counted. It is reset to
    /// ITEM_BUTTON_DELAY on every show and refresh.
    /// </summary>
    private float itemButtonDelay = ITEM_BUTTON_DELAY;
    /// <summary>
    /// Finger ids that are inside the item button bounds. A finger that leaves Input.touches while
    /// still listed counts as a tap.
    /// </summary>
    private List<int> touchingItemButton = new List<int>();


    private TutorialManager tutorialManager = null;

    private PlayerController playerScript;
    /// <summary>
    /// Dead count last written to the enemy label. onShow sets it to -1 so that the label is
    /// normally rewritten on the next frame.
    /// </summary>
    private int lastEnemyNumber = -1;
    /// <summary>
    /// Starts as the main camera. If that is null, the tracking methods fall back to
    /// CameraFollowScript.CurrentCamera the first time they run.
    /// </summary>
    private Camera cameraToUseForTracking;

    private GUIEd_Object playerFace;
    private GUIEd_Object allyFace;

    private GUIEd_Object waveNumberTextObj;
    private GUIEd_Object waveNumberNumberTextObj;
    private GUIEd_Object enemyNumberTextObj;

    private GUIEd_Object currencyTextObj;
    /// <summary>
    /// Shown currency as a float, so it can ease toward the real integer value over several frames.
    /// It stays at -1 until the first show snaps it.
    /// </summary>
    private float displayCurrency = -1f;

    /// <summary>
    /// The empty string never matches the current item name, so the next updateItemButton call
    /// always re-evaluates the item button visuals.
    /// </summary>
    private string displayItemName = string.Empty;

    public BossIntroManager bossIntroManager;

    private BossHudManager bossHUD;

    /// <summary>
    /// Seconds left before the wave banner hides. It starts at WAVE_INFO_TIME, so updateScreen
    /// counts it down from the first frame even if no banner was shown.
    /// </summary>
    private float waveInfoTime = WAVE_INFO_TIME;

    private ControlStickManager leftControlStick;

    private bool wasAutoFire;

    /// <summary>
    /// Fetched in onShow. updateScreen reads it every frame without a check, so a show must come
    /// before the first update.
    /// </summary>
    private EnemyWaveManager eWM;

    private void OnDestroy()
    {
        // Clears the static reference so nothing reaches a destroyed HUD through Instance.
        Instance = null;
    }

    protected override void initialise()
    {
        // Instance is assigned before base.initialise runs.
        Instance = this;
        base.initialise();

        cameraToUseForTracking = Camera.mainCamera;

        // Both chevron arrays are indexed 0 to 14, while the object names run 01 to 15.
        healthChevronsVisibilityObjs = new GUIEd_Object[NUM_CHEVRONS];
        allyHealthChevronsVisibilityObjs = new GUIEd_Object[NUM_CHEVRONS];
        for (int i = 0; i < NUM_CHEVRONS; ++i)
        {
            healthChevronsVisibilityObjs[i] = _screen.GetGUIObject(string.Format(PATH_TO_HUD_HEALTH_CHEVRON_VISIBILITY_NEURON, (i + 1)));
            allyHealthChevronsVisibilityObjs[i] = _screen.GetGUIObject(string.Format(PATH_TO_HUD_ALLY_HEALTH_CHEVRON_VISIBILITY_NEURON, (i + 1)));
        }

        currencyTextObj = _screen.GetGUIObject(PATH_TO_CURRENCY_TEXT_NEURON);

        waveNumberTextObj = _screen.GetGUIObject(PATH_TO_WAVE_NUMBER_LABEL);
        waveNumberNumberTextObj = _screen.GetGUIObject(PATH_TO_WAVE_NUMBER_NUMBER_LABEL);
        enemyNumberTextObj = _screen.GetGUIObject(PATH_TO_ENEMY_NUMBER_LABEL);

        // The left pad and its stick object are handed to ControlStickManager, which updateScreen
        // polls for the movement vector.
        leftControlStick = new ControlStickManager(_screen.GetGUIObject(PATH_TO_LEFT_PAD)._object, _screen.GetGUIObject(PATH_TO_LEFT_STICK)._object);
        rightPadObj = _screen.GetGUIObject(PATH_TO_RIGHT_PAD);

        crossHairsObj = _screen.GetGUIObject("fireIcon");

        waveInfoVisibilityObj = _screen.GetGUIObject("WaveInfoPanel");
        // Bound to the same paths as the two wave text objects. These fields only toggle
        // visibility, while the text fields set the strings.
        waveNumberVisibilityObj = _screen.GetGUIObject(PATH_TO_WAVE_NUMBER_NUMBER_LABEL);
        waveLabelVisibilityObj = _screen.GetGUIObject(PATH_TO_WAVE_NUMBER_LABEL);

        itemButton = new ButtonManager(_screen.GetGUIObject("BottomMenuBar/ItemMenuButton"));
        itemIcon = new ItemIcon(_screen.GetGUIObject("BottomMenuBar/ItemIcon"));
        itemButtonDisabledVisibilityObj = _screen.GetGUIObject("BottomMenuBar/ItemMenuButtonDisabled");

        playerFace = _screen.GetGUIObject("Background/Face");
        allyFace = _screen.GetGUIObject("AllyBackground/Face");

        weaponOneImage = new ButtonManager(_screen.GetGUIObject("BottomMenuBar/WeaponToggle_1"));
        weaponTwoImage = new ButtonManager(_screen.GetGUIObject("BottomMenuBar/WeaponToggle_2"));

        bossIntroManager = new BossIntroManager(_screen);

        bossHUD = new BossHudManager(_screen.GetGUIObject("BossHUD"));

        // The tutorial is only set up for a first-time player who has not finished it, and never
        // in the web player.
        if ((Facades<PlayerDataFacade>.Instance.IsFirstTimePlayingGame) && (!Facades<PlayerDataFacade>.Instance.hasDoneTutorial) && (!Application.isWebPlayer))
        {

            var dock = Facades<GUILayoutFacade>.Instance.GetDock("Tutorial");
            if (dock != null)
            {
                // The dock already exists, so the manager is created now, with onTutorialComplete
                // as its completion callback.
                tutorialManager = new TutorialManager(dock.MonoScreen, () => onTutorialComplete());
            }
            else
            {
                Debug.Log("ScreenManagerHUD: Loading Tutorial Assets");
                // Without a dock, the tutorial prefab is instantiated here. updateScreen creates
                // the manager once GetDock("Tutorial") returns a dock.
                GameObject tutPrefab = Resources.Load("Tutorial") as GameObject;
                Instantiate(tutPrefab);
            }
        }


        brainIcons = getIconQueueFor(PATH_TO_BRAIN_ICON, NUM_BRAIN_ICONS);
        pickupIcons = new Queue<PickupIconManager>();

        // Pickup icons are built here instead of through getIconQueueFor, because that helper only
        // creates IconManager objects.
        for (int i = 0; i < NUM_PICKUP_ICONS; ++i)
        {
            PickupIconManager newIconManager = new PickupIconManager(_screen.GetGUIObject(string.Format(PATH_TO_PICKUP_ICON, (i + 1))));
            newIconManager.isVisible = false;
            pickupIcons.Enqueue(newIconManager);
        }

        brainIconsTracking = new List<IconManager>();
        pickupIconsTracking = new List<PickupIconManager>();

        movableObjects = new List<GUIObjectMover>();

        // Each mover wraps one HUD panel. All of them go into movableObjects so updateScreen can
        // drive them together.
        playerHud = new GUIObjectMover(_screen.GetGUIObject(PATH_TO_VISIBILITY_NEURON));
        movableObjects.Add(playerHud);

        leftStick = new GUIObjectMover(_screen.GetGUIObject(PATH_TO_LEFT_PAD));
        movableObjects.Add(leftStick);

        rightStick = new GUIObjectMover(_screen.GetGUIObject(PATH_TO_RIGHT_PAD));
        movableObjects.Add(rightStick);

        bottomBar = new GUIObjectMover(_screen.GetGUIObject("BottomMenuBar"));
        movableObjects.Add(bottomBar);

        mainAllyHud = new GUIObjectMover(_screen.GetGUIObject("AllyBackground"));
        movableObjects.Add(mainAllyHud);

        waveInfo = new GUIObjectMover(_screen.GetGUIObject("WaveInfoPanel"));
        movableObjects.Add(waveInfo);
    }

    private void onTutorialComplete()
    {
        // Runs through the callback passed to TutorialManager. It shows the wave banner, records
        // the tutorial as done and removes the tutorial dock. tutorialManager stays non-null, so
        // updateScreen keeps calling its update.
        if (Debug.isDebugBuild)
            Debug.Log("TUTORIAL COMPLETE.");
        showWaveNumber();

        Facades<PlayerDataFacade>.Instance.completeTutorial();

        Facades<GUILayoutFacade>.Instance.killDock(tutorialManager.screenDock);
    }
    private Queue<IconManager> getIconQueueFor(string iconPath, int numToRetreive)
    {
        // Builds hidden icons for the paths numbered 1 to numToRetreive. For example,
        // PATH_TO_BRAIN_ICON with 5 yields IconBrain01 through IconBrain05, in that queue order.
        Queue<IconManager> returnQueue = new Queue<IconManager>();
        for (int i = 0; i < numToRetreive; ++i)
        {
            IconManager newIconManager = new IconManager(_screen.GetGUIObject(string.Format(iconPath, (i + 1))));
            newIconManager.isVisible = false;
            returnQueue.Enqueue(newIconManager);
        }

        return returnQueue;
    }

    public void onPauseButtonPressed()
    {
        // Reached from the pause button, from OnApplicationPause and from the back input in
        // updateScreen. All three follow the same "Pause" flow link.
        if(GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_navigate");

        Facades<FlowFacade>.Instance.FollowLink("Pause");
    }
    public void onItemMenuButtonPressed()
    {
        // Tells the tutorial, then uses the stored item on the player's GameObject.
        // PlayerController.Instance must exist when this runs.
        if (tutorialManager != null)
            tutorialManager.pressedItem();

        PickupManager.Instance.useStoredItem(PlayerController.Instance.gameObject);

        if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("hud_use_item");
    }
    public void onWeaponToggleButtonPressed()
    {
        Debug.Log ("HUD: Weapon toggle button pressed");
        if (PlayerController.Instance == null)
            return;

        // Cycles the weapon first, so the images reflect the new index: index 0 shows the first
        // toggle image, and any other index shows the second.
        PlayerController.Instance.cycleWeapon();
        weaponOneImage.isVisible = (PlayerController.Instance.currWeaponIndex == 0);
        weaponTwoImage.isVisible = (PlayerController.Instance.currWeaponIndex != 0);
        if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_upgrade_question_window");
    }

    protected override void onHide()
    {
        // Hiding clears the fire flag so a held fire input does not carry over, and it turns on
        // GUIInputButton one-button mode. onShow turns that mode off again.
        base.onHide();
        if (tutorialManager != null)
            tutorialManager.hideTutorial();

        bossIntroManager.onHudHide();

        if (Facades<UserInputFacade>.Instance != null)
            Facades<UserInputFacade>.Instance.fire = false;

		GUIInputButton.UIOneButtonMode = true;
    }

    void OnRefresh()
    {
        // Brings the weapon toggle images in line with the current weapon, if a player exists.
        if (PlayerController.Instance != null)
        {
			weaponOneImage.isVisible = (PlayerController.Instance.currWeaponIndex == 0);
			weaponTwoImage.isVisible = (PlayerController.Instance.currWeaponIndex != 0);
        }
        // Clearing the item name and resetting the delay makes updateItemButton rebuild the item
        // visuals and wait ITEM_BUTTON_DELAY before it accepts touches.
        displayItemName = string.Empty;
        itemButtonDelay = ITEM_BUTTON_DELAY;
        updateItemButton();

        // The touch stick, right pad and crosshair are only active on platforms other than the web
        // player and the Windows standalone player. waveFailed and waveComplete turn them off, and
        // this turns them back on.
        leftControlStick.enableDisable(!Application.isWebPlayer && Application.platform != RuntimePlatform.WindowsPlayer);
        rightPadObj.isActive = (!Application.isWebPlayer && Application.platform != RuntimePlatform.WindowsPlayer);
        crossHairsObj.isActive = (!Application.isWebPlayer && Application.platform != RuntimePlatform.WindowsPlayer);

        // Resizes icons in both pools and in both active lists, so idle icons also have the right
        // size when they are reused.
        foreach (IconManager im in brainIcons)
            im.refreshIconSize();
        foreach (IconManager im in brainIconsTracking)
            im.refreshIconSize();

        foreach (IconManager im in pickupIcons)
            im.refreshIconSize();

        foreach (IconManager im in pickupIconsTracking)
            im.refreshIconSize();
    }

    protected override void onShow()
    {
        // A show that arrives before initialisation does nothing.
        if (!isInitialised)
            return;

        bossIntroManager.onHudShow();
        bossHUD.onHUDShown();

        // Looks for the index of "HUDPortraits/" plus the armour name in the face's texture pack
        // names. If no name matches, that face keeps its previous image.
        string[] textPackNames = playerFace.texturePack.GetNames();
        string playerScreenTexturePackName = "HUDPortraits/" + Facades<PlayerDataFacade>.Instance.currentArmour;
        string allyScreenTexturePackName = "HUDPortraits/" + AllyManager.Instance.GetAlly(Facades<PlayerDataFacade>.Instance.currentAllyName).getAllyArmourName();

        bool foundPlayerPortrait = false;
        bool foundAllyPortrait = false;

        for (int i = 0; i < textPackNames.Length; ++i)
        {
            if (textPackNames[i] == playerScreenTexturePackName)
            {
                playerFace.texturePackIndex = i;
                playerFace.PollImageProperties();
                foundPlayerPortrait = true;
            }

            if (textPackNames[i] == allyScreenTexturePackName)
            {
                allyFace.texturePackIndex = i;
                allyFace.PollImageProperties();
                foundAllyPortrait = true;
            }

            // Both portraits are found, so the remaining names cannot change anything.
            if (foundAllyPortrait && foundPlayerPortrait)
            {
                //Found everything able to be found.  NO need to keep icrementing
                break;
            }
        }

        if (tutorialManager != null && (Facades<PlayerDataFacade>.Instance.IsFirstTimePlayingGame) && (!Facades<PlayerDataFacade>.Instance.hasDoneTutorial))
        {
            tutorialManager.showTutorial();
            tutorialManager.showTutorial();
        }

        // The displayed currency is snapped to the real value, so a show never starts a counting
        // animation.
        displayCurrency = Facades<PlayerDataFacade>.Instance.getCurrency();
        currencyTextObj.textid = Mathf.FloorToInt(displayCurrency).ToString();
        currencyTextObj.PollTextProperties();

        lastEnemyNumber = -1;
        

        UnityEngine.Debug.Log ("HUD: Set item button delay to [" + ITEM_BUTTON_DELAY + "]");
        itemButtonDelay = ITEM_BUTTON_DELAY;

        // The banner is shown only if waveStart asked for it and no first-time tutorial is
        // pending. Otherwise the banner objects are hidden, and the flag stays set for a later
        // show or for onTutorialComplete.
        if(doShowWaveNumberOnShow && (!Facades<PlayerDataFacade>.Instance.IsFirstTimePlayingGame || Facades<PlayerDataFacade>.Instance.hasDoneTutorial))
        {
            showWaveNumber();
        }
        else
        {
                if (Debug.isDebugBuild)
                    Debug.Log("Wave Number Hidden.");

            waveInfoVisibilityObj.isActive = false;
            waveNumberVisibilityObj.isActive = false;
            waveLabelVisibilityObj.isActive = false;
        }

        touchingItemButton.Clear();

        // Every tracking icon goes back to its pool hidden, so indicators from before the hide do
        // not linger.
        clearTracking(ref brainIcons, ref brainIconsTracking);
        clearPickupTracking(ref pickupIcons, ref pickupIconsTracking);

        // OnRefresh runs after the tracking is cleared, so its size refresh covers icons that are
        // now all in the pools.
        OnRefresh();

        // Cached for updateScreen, which reads the wave's dead and total counts every frame.
        eWM = EnemyWaveManager.Instance;
        GUIInputButton.UIOneButtonMode = false;

    }
    private void showWaveNumber()
    {
        // Restarts the two-second banner timer and fills in the label and number. For example,
        // wave 7 is formatted with "D2" as "07". Clearing the flag stops the next show from
        // repeating the banner.
        waveInfoTime = WAVE_INFO_TIME;
        
        waveInfoVisibilityObj.isActive = true;
        waveNumberVisibilityObj.isActive = true;
        waveLabelVisibilityObj.isActive = true;
        waveNumberTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Game/Wave");
        waveNumberTextObj.PollTextProperties();

        waveNumberNumberTextObj.textid = Facades<GameFacade>.Instance.currentWaveNumber.ToString("D2");
        waveNumberNumberTextObj.PollTextProperties();

        if (Debug.isDebugBuild)
            Debug.Log("Wave number has been shown and set not to be shown.");

        doShowWaveNumberOnShow = false;
    }

    public static void waveStart()
    {
        if (Debug.isDebugBuild)
            Debug.Log("Wave number set to be shown.");

        // Only sets the flag. The banner appears the next time the HUD is shown, or when the
        // tutorial completes.
        doShowWaveNumberOnShow = true;
    }

    public void waveFailed()
    {
        // Shows the banner with the "WaveFailed" text in place of a number and turns off the touch
        // controls. OnRefresh, called from the next onShow, turns them back on.
        waveInfoTime = WAVE_INFO_TIME;
        
        waveInfoVisibilityObj.isActive = true;
        waveNumberVisibilityObj.isActive = true;
        waveLabelVisibilityObj.isActive = true;

        waveNumberTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Game/Wave");
        waveNumberTextObj.PollTextProperties();

        waveNumberNumberTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Game/WaveFailed");
        waveNumberNumberTextObj.PollTextProperties();



        leftControlStick.enableDisable(false);
        rightPadObj.isActive = false;
        crossHairsObj.isActive = false;
    }

    public void waveComplete()
    {
        // Works like waveFailed, and also stops the player from moving and firing.
        // PlayerController.Instance must exist when this runs.
        waveInfoTime = WAVE_INFO_TIME;
        
        waveInfoVisibilityObj.isActive = true;
        waveNumberVisibilityObj.isActive = true;
        waveLabelVisibilityObj.isActive = true;

        waveNumberTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Game/Wave");
        waveNumberTextObj.PollTextProperties();

        waveNumberNumberTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Game/WaveComplete");
        waveNumberNumberTextObj.PollTextProperties();

        PlayerController.Instance.setCanMove(false);
        PlayerController.Instance.setCanFire(false);

        leftControlStick.enableDisable(false);
        rightPadObj.isActive = false;
        crossHairsObj.isActive = false;
    }

    public void showBossSplat(GameObject bossObject)
    {
        // The intro splat is always shown, but the boss health HUD appears only when the boss has
        // a DragonBolt component.
        bossIntroManager.showBossSplat(bossObject);

        DragonBolt script = bossObject.GetComponent<DragonBolt>();

        if(script != null)
        {
            bossHUD.showBossHud(script);
        }
    }

    public void hideBossSplat()
    {
        bossIntroManager.hideBossSplat();
    }



    /// <summary>
    /// When the application pauses, this routes to the pause screen the same way as the pause
    /// button; resuming leaves it there.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        // Only the transition into pause does anything. Resuming leaves the pause screen where it
        // is.
        if (paused)
            onPauseButtonPressed();
    }


    protected override void updateScreen()
    {
        // Second route into the tutorial: if initialise had to load the prefab, the manager is
        // created here on the first frame the "Tutorial" dock exists.
        if (tutorialManager != null)
            tutorialManager.update();
        else if ((Facades<PlayerDataFacade>.Instance.IsFirstTimePlayingGame) && (!Facades<PlayerDataFacade>.Instance.hasDoneTutorial))
        {
            var dock = Facades<GUILayoutFacade>.Instance.GetDock("Tutorial");
            if (dock != null)
            {
                tutorialManager = new TutorialManager(dock.MonoScreen, () => onTutorialComplete());
                tutorialManager.showTutorial();
                tutorialManager.showTutorial();
            }
            
        }

        bossIntroManager.update();
        bossHUD.update();

        if (findPlayer())
        {
            // The health fraction is clamped to 0..1, and chevron i is lit while i/15 is below it.
            // For example, 50 of 100 gives 0.5: i = 7 gives 0.467 and is lit, i = 8 gives 0.533
            // and is not, so 8 chevrons show. At zero health none show, and any positive health
            // lights the first chevron.
            float playerHealthPercentage = Mathf.Clamp01(playerScript.currentHealth / ((float)playerScript.startingHealth));
            float healthPerChevron = (1f / NUM_CHEVRONS);
            for (int i = 0; i < NUM_CHEVRONS; ++i)
            {
                healthChevronsVisibilityObjs[i].isVisible = ((i * healthPerChevron) < playerHealthPercentage);
            }
        }

        // The banner timer only runs while it is positive. The banner objects are hidden on the
        // frame it crosses zero, and stay hidden until showWaveNumber, waveFailed or waveComplete
        // resets it.
        if(waveInfoTime > 0f)
        {
            waveInfoTime -= Time.deltaTime;

            if (waveInfoTime <= 0f)
            {
                waveInfoVisibilityObj.isActive = false;
                waveNumberVisibilityObj.isActive = false;
                waveLabelVisibilityObj.isActive = false;
            }
        }

        GameObject ally = AllyManager.Instance.getAllyInstance();

        // Uses the same chevron formula for the ally. With no ally or no Actor component, the ally
        // chevrons keep their last state.
        if (ally != null)
        {
            Actor allyActor = ally.GetComponent<Actor>();
            if (allyActor != null)
            {
                float allyHealthPercentage = Mathf.Clamp01(allyActor.currentHealth / ((float)allyActor.startingHealth));
                float healthPerChevron = (1f / NUM_CHEVRONS);
                for (int i = 0; i < NUM_CHEVRONS; ++i)
                {
                    allyHealthChevronsVisibilityObjs[i].isVisible = ((i * healthPerChevron) < allyHealthPercentage);
                }
            }
        }

        if ((playerScript != null) && (wasAutoFire != playerScript.AutoFire))
        {
            wasAutoFire = playerScript.AutoFire;
        }
        int playerCurrency = Facades<PlayerDataFacade>.Instance.getCurrency();
        // If the gap is under 1% of the real value, the display snaps to it. Otherwise it moves
        // toward the value by gap × deltaTime × 2. For example, going from 0 to 1000 at deltaTime
        // 0.016 advances about 32 the first frame, and it snaps once within 10.
        if (displayCurrency != playerCurrency)
        {
            float diffToReach = Mathf.Abs(displayCurrency - playerCurrency);
            if (diffToReach < (playerCurrency * 0.01f))
            {
                displayCurrency = playerCurrency;
            }
            else
            {
                displayCurrency += diffToReach * Time.deltaTime * ((displayCurrency > playerCurrency) ? -2f : 2f);
            }

            currencyTextObj.textid = Mathf.FloorToInt(displayCurrency).ToString();
            currencyTextObj.PollTextProperties();
        }

        // Same platform test as OnRefresh. The stick's y is negated into the world z axis, with y
        // set to zero.
        if (!Application.isWebPlayer && Application.platform != RuntimePlatform.WindowsPlayer)
        {
            Vector2 vec = leftControlStick.update();
            if (Facades<UserInputFacade>.Instance != null)
                Facades<UserInputFacade>.Instance.movementVector = new Vector3(vec.x, 0.0f, -vec.y);
        }

        if ( tutorialManager != null && Facades<UserInputFacade>.Instance.movementVector != Vector3.zero)
        {
            tutorialManager.pressedMove();
        }

        // The fire key counts as the fire pad does, after the item button delay.
        if (tutorialManager != null && itemButtonDelay <= 0f && Facades<UserInputFacade>.Instance.fire)
        {
            tutorialManager.pressedAttack();
        }

        // Enemy and brain objects share the brain icon pool. Pickups use their own pool.
        updateTracking(ref brainIcons, ref brainIconsTracking, ENEMY_TAG, BRAIN_TAG);
        updatePickupTracking(PICK_UP_TAG, ref pickupIcons, ref pickupIconsTracking);

        for (int i = movableObjects.Count - 1; i >= 0; --i)
            movableObjects[i].update();


        // The enemy label is rewritten only when the dead count has changed since it was last
        // written.
        if (lastEnemyNumber != eWM.numSpawnedDead)
            updateEnemyNumberTextField();

        updateItemButton();

        // Keyboard or controller inputs for weapon toggle and back go through the same handlers as
        // the on-screen buttons.
        if (Facades<UserInputFacade>.Instance.toggleWeapon)
            onWeaponToggleButtonPressed();

        if (Facades<UserInputFacade>.Instance.back)
            onPauseButtonPressed();
    }

    private void updateEnemyNumberTextField()
    {
        // Writes the label as dead over total, for example "3/10", and records the count so
        // updateScreen can skip unchanged frames.
        enemyNumberTextObj.textid = string.Format("{0}/{1}", eWM.numSpawnedDead, eWM.totalNumber);
        enemyNumberTextObj.PollTextProperties();

        lastEnemyNumber = eWM.numSpawnedDead;
    }

    private void onFireButtonDown()
    {
        // Sets the shared fire flag. The tutorial counts the attack only after the item button
        // delay has run out.
        if (tutorialManager != null && itemButtonDelay <= 0f)
            tutorialManager.pressedAttack();

        if (Facades<UserInputFacade>.Instance != null)
            Facades<UserInputFacade>.Instance.fire = true;
    }

    private void onFireButtonReleased()
    {
        // Releasing clears the same fire flag that onHide also clears.
        if (Facades<UserInputFacade>.Instance != null)
            Facades<UserInputFacade>.Instance.fire = false;
    }

    private void updateItemButton()
    {
        // The visuals are rebuilt only when the item name changes. "noItem" hides the button and
        // icon and shows the disabled image.
        if (displayItemName != PickupManager.Instance.getCurrentItemName())
        {
            displayItemName = PickupManager.Instance.getCurrentItemName();
            if (displayItemName == "noItem")
            {
                itemButton.isVisible = false;
                itemIcon.isVisible = false;
                itemButtonDisabledVisibilityObj.isVisible = true;
            }
            else
            {
                itemButton.isVisible = true;
                itemIcon.setItemIcon(displayItemName);
                itemButtonDisabledVisibilityObj.isVisible = false;
            }

        }

        // While the delay runs, the method returns before any touch handling, so touches during
        // the first ITEM_BUTTON_DELAY seconds are ignored.
        if (itemButtonDelay > 0f)
        {
            itemButtonDelay -= AudioFacade.REAL_DELTA_TIME;
            return;
        }

        if (displayItemName == "noItem")
                return;

        Rect buttonScreenBounds = itemButton.buttonGUIObject.screenBounds;

        bool shouldPressItemButton = false;
        if (touchingItemButton.Count > 0)
        {
            // A listed finger that is missing from Input.touches was lifted while inside the
            // bounds, so it counts as a tap and is dropped from the list.
            for (int count = touchingItemButton.Count - 1; count >= 0; --count)
            {
                bool stillTouching = false;
                for (int i = Input.touches.Length - 1; i >= 0; --i)
                {
                    if (Input.touches[i].fingerId == touchingItemButton[count])
                    {
                        stillTouching = true;
                        break;
                    }
                }
                if (!stillTouching)
                {
                    shouldPressItemButton = true;
                    touchingItemButton.RemoveAt(count);
                }
            }
        }

        //Add or remove the touch based on if its in the button bounds or not
        for (int i = Input.touches.Length - 1; i >= 0; --i)
        {
            // Unity gives touch positions from the bottom-left, so y is flipped against the
            // layout's screen height to compare with screenBounds. A finger that slides out is
            // dropped, so lifting it outside is not a tap.
            Vector2 touchPosition = new Vector2(Input.touches[i].position.x, (Facades<GUILayoutFacade>.Instance.ScreenHeight - Input.touches[i].position.y));
            if (buttonScreenBounds.Contains(touchPosition))
            {
                if (!touchingItemButton.Contains(Input.touches[i].fingerId))
                    touchingItemButton.Add(Input.touches[i].fingerId);
            }
            else
            {
                if (touchingItemButton.Contains(Input.touches[i].fingerId))
                    touchingItemButton.Remove(Input.touches[i].fingerId);
            }
        }

        // A lifted finger or the itemMenu input uses the item. When no item is held, the method
        // returned earlier, so neither does anything.
        if (shouldPressItemButton || Facades<UserInputFacade>.Instance.itemMenu)
            onItemMenuButtonPressed();
    }


    private void updateTracking( ref Queue<IconManager> unusedIconQueue, 
        ref List<IconManager> currentTrackingList, params string[] trackingTags)
    {
        // Without any camera, this frame neither starts nor updates tracking, so current icons
        // stay where they are.
        if (cameraToUseForTracking == null)
        {
            cameraToUseForTracking = CameraFollowScript.CurrentCamera;
            if (cameraToUseForTracking == null)
                return;
        }

        // New objects are considered only while the pool has idle icons. Objects that already have
        // an icon are skipped.
        if (unusedIconQueue.Count > 0)
        {
            GameObject[] trackingObjects = PrefabSpawner.FindGameObjectsWithTag(trackingTags);
            for (int j = 0; j < trackingObjects.Length; ++j)
            {
                bool skip = false;
                for (int i = currentTrackingList.Count - 1; i >= 0; --i)
                {
                    if (trackingObjects[j] == currentTrackingList[i].objectTracked)
                    {
                        skip = true;
                    }
                }

                if (skip)
                    continue;

                //screen bounds check
                Vector3 vec = cameraToUseForTracking.WorldToScreenPoint(trackingObjects[j].transform.position);
                // An icon starts only for objects more than 5 pixels outside the screen. For
                // example, on a 1280-wide screen x = 1290 gets an icon and x = 1283 does not.
                if ((vec.x < (-1f * 5f)) || (vec.x > (Screen.width + 5f)) ||
                    (vec.y < (-1f * 5f)) || (vec.y > (Screen.height + 5f)))
                {
                    IconManager newIcon = unusedIconQueue.Dequeue();
                    newIcon.startTracking(trackingObjects[j], cameraToUseForTracking);
                    newIcon.isVisible = true;
                    currentTrackingList.Add(newIcon);
                }

                // Once the pool is empty, the remaining objects wait until an icon is freed.
                if (unusedIconQueue.Count == 0)
                    break;
            }
        }


        // The loop runs backward so RemoveAt leaves the indices still to visit unchanged. An icon
        // whose updateTracking returns false is hidden and goes back to the pool.
        for (int i = currentTrackingList.Count - 1; i >= 0; --i)
        {
            if (!currentTrackingList[i].updateTracking())
            {
                unusedIconQueue.Enqueue(currentTrackingList[i]);
                currentTrackingList[i].isVisible = false;
                currentTrackingList.RemoveAt(i);
            }
        }

    }

    private void clearTracking( ref Queue<IconManager> unusedIconQueue, 
        ref List<IconManager> currentTrackingList)
    {
        // Moves every active icon back to the pool, then hides every pooled icon, so afterwards
        // the list is empty and all icons are hidden.
        for (int i = currentTrackingList.Count - 1; i >= 0; --i)
        {
            unusedIconQueue.Enqueue(currentTrackingList[i]);
            currentTrackingList.RemoveAt(i);
        }

        foreach (IconManager im in unusedIconQueue)
            im.isVisible = false;

    }

    private void clearPickupTracking( ref Queue<PickupIconManager> unusedIconQueue, 
        ref List<PickupIconManager> currentTrackingList)
    {
        // Same as clearTracking, for the pickup icon types.
        for (int i = currentTrackingList.Count - 1; i >= 0; --i)
        {
            unusedIconQueue.Enqueue(currentTrackingList[i]);
            currentTrackingList.RemoveAt(i);
        }

        foreach (PickupIconManager im in unusedIconQueue)
            im.isVisible = false;

    }

    private void updatePickupTracking(string trackingTag,  ref Queue<PickupIconManager> unusedIconQueue, 
        ref List<PickupIconManager> currentTrackingList)
    {
        if (cameraToUseForTracking == null)
        {
            cameraToUseForTracking = CameraFollowScript.CurrentCamera;
            if (cameraToUseForTracking == null)
                return;
        }

        if (unusedIconQueue.Count > 0)
        {
            List<GameObject> trackingObjects = new List<GameObject>();
            PrefabSpawner.FindGameObjectsWithTag(trackingTag, ref trackingObjects);
            for (int j = 0; j < trackingObjects.Count; ++j)
            {
                bool skip = false;
                for (int i = currentTrackingList.Count - 1; i >= 0; --i)
                {
                    if (trackingObjects[j] == currentTrackingList[i].objectTracked)
                    {
                        skip = true;
                    }
                }

                if (skip)
                    continue;

                //screen bounds check
                Vector3 vec = cameraToUseForTracking.WorldToScreenPoint(trackingObjects[j].transform.position);
                if ((vec.x < (-1f * 5f)) || (vec.x > (Screen.width + 5f)) ||
                    (vec.y < (-1f * 5f)) || (vec.y > (Screen.height + 5f)))
                {
                    PickupIconManager newIcon = unusedIconQueue.Dequeue();
                    newIcon.startTracking(trackingObjects[j], cameraToUseForTracking);
                    newIcon.isVisible = true;
                    currentTrackingList.Add(newIcon);
                }

                if (unusedIconQueue.Count == 0)
                    break;
            }
        }


        for (int i = currentTrackingList.Count - 1; i >= 0; --i)
        {
            if (!currentTrackingList[i].updateTracking())
            {
                unusedIconQueue.Enqueue(currentTrackingList[i]);
                currentTrackingList[i].isVisible = false;
                currentTrackingList.RemoveAt(i);
            }
        }

    }




    private bool findPlayer()
    {
        // Caches the first non-null PlayerController.Instance and returns true from then on. Until
        // one exists, each call tries again and returns false.
        if (playerScript != null)
            return true;

        playerScript = PlayerController.Instance;

        return (playerScript != null);
    } 

}
