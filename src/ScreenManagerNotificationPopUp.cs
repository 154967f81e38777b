/*
 * Shows queued notifications one at a time as a panel that slides in, stays and slides out. Static
 * methods build Notification entries with localised texts and add them to a static queue created
 * in initialise. onShow starts the next entry when nothing is displayed. updateScreen steps a
 * timed state machine of MOVING_IN for 1 second, IN for 3 seconds and MOVING_OUT for 0.5 seconds,
 * then dequeues the next entry or switches the screen dock off when the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data for one popup; any field left unset stays NOT_SPECIFIED or an empty string.
/// </summary>
public class Notification 
{
    public NotificationType notificationType = NotificationType.NOT_SPECIFIED;
    public string subtitleText = string.Empty;
    public string titleText = string.Empty;
}

public class ScreenManagerNotificationPopUp : ScreenManagerBase 
{
	/// <summary>
	/// Slide-in distance on a 480-pixel-high reference screen, scaled by the actual screen height.
	/// </summary>
	private const float TOP_GAP = 10f;
	private const float MOVE_IN_TIME = 1f;
	private const float IN_TIME = 3f;
	private const float MOVE_OUT_TIME = 0.5f;

    /// <summary>
    /// Shared by the static queue methods and the instance; it exists only after initialise, and
    /// each initialise replaces it, dropping anything already queued.
    /// </summary>
    private static Queue<Notification> notificationBacklog;

	private GUIEd_Object titleTextObj;
	private GUIEd_Object subTitleTextObj;
    private GUIObjectMover notificationMover;
    private GUIObject backgroundObject;
    private NotificationDisplayState displayState;
    /// <summary>
    /// Seconds spent in the current display state; reset to zero at each state change.
    /// </summary>
    private float moveTime;

    protected override void initialise()
    {
        base.initialise();
        //----- Init all variables -----
        ScreenManagerNotificationPopUp.notificationBacklog = new Queue<Notification>();

        GUIEd_Object notificationBackground = _screen.GetGUIObject("Background");
        this.backgroundObject = notificationBackground._object;
        this.notificationMover = new GUIObjectMover(notificationBackground);
        this.titleTextObj = _screen.GetGUIObject("Background/NotificationTitleLabel");
        this.subTitleTextObj = _screen.GetGUIObject("Background/NotificationSubTitleLabel");
    }

    /// <summary>
    /// Left empty so the popup gets no screen fade-in and appears only through its slide.
    /// </summary>
    protected override void showFadeIn()
    {
    }

    protected override void onShow()
    {
        // A show while a notification is moving or displayed leaves it alone; the running state
        // machine takes the next entry when it finishes.
        if (this.displayState == NotificationDisplayState.NOT_ACTIVE)
        {
            this.onNotificationComplete();
        }
    }

    private void OnRefresh()
    {
        onShow();
    }

    /// <summary>
    /// Sets the state and texts before the slide starts. Example: a 960-pixel-high screen gives an
    /// offset of 10 × 960 / 480 = 20.
    /// </summary>
    private void startNewNotification(Notification newNotification)
    {
        this.displayState = NotificationDisplayState.MOVING_IN;
        this.moveTime = 0.0f;

        this.titleTextObj.textid = newNotification.titleText;
        this.titleTextObj.PollTextProperties();
        this.subTitleTextObj.textid = newNotification.subtitleText;
        this.subTitleTextObj.PollTextProperties();

        this.notificationMover.move(
            ScreenManagerNotificationPopUp.MOVE_IN_TIME, 
            new Vector2(0, ScreenManagerNotificationPopUp.TOP_GAP * (Screen.height / 480f)), 0);
    }

    /// <summary>
    /// Called after each slide-out and from onShow; an empty queue switches the dock off, so
    /// entries queued afterwards wait for the next show.
    /// </summary>
    private void onNotificationComplete()
    {
        if (ScreenManagerNotificationPopUp.notificationBacklog.Count > 0)
        {
            this.startNewNotification(ScreenManagerNotificationPopUp.notificationBacklog.Dequeue());
        }
        else
        {
            this.screenDock.active = false;
        }
    }

    protected override void updateScreen()
    {
        // Updated every frame before the state check, so the mover's motion advances apart from
        // the state machine.
        this.notificationMover.update();

        if (this.displayState == NotificationDisplayState.NOT_ACTIVE)
        {
            return;
        }

        this.moveTime += AudioFacade.REAL_DELTA_TIME;
        float percentDone = 0;

        switch (this.displayState)
        {
            case NotificationDisplayState.MOVING_IN:
            {
                if (this.moveTime >= ScreenManagerNotificationPopUp.MOVE_IN_TIME)
                {
                    this.displayState = NotificationDisplayState.IN;
                    this.moveTime = 0;
                }
                break;
            }
            case NotificationDisplayState.MOVING_OUT:
            {
                // Once the slide-out time is reached, the next queued entry starts in the same
                // frame.
                if (this.moveTime >= ScreenManagerNotificationPopUp.MOVE_OUT_TIME)
                {
                    this.displayState = NotificationDisplayState.NOT_ACTIVE;
                    this.moveTime = 0;
                    this.onNotificationComplete();
                }
                break;
            }
            case NotificationDisplayState.IN:
            {
                // After 3 seconds in place, the panel slides out by the background's full
                // on-screen height over 0.5 seconds.
                if (this.moveTime >= ScreenManagerNotificationPopUp.IN_TIME)
                {
                    this.displayState = NotificationDisplayState.MOVING_OUT;
                    this.moveTime = 0;
                    Rect bounds = this.backgroundObject.screenBounds;
                    this.notificationMover.move(
                        ScreenManagerNotificationPopUp.MOVE_OUT_TIME,
                        -new Vector2(0, bounds.height), 0);
                }
                break;
            }
        }
    }

    protected override void onHide()
    {
    }

    /// <summary>
    /// Only adds to the queue; the entry shows when the screen is shown or the current notification
    /// ends.
    /// </summary>
    public static void queueNewAchievementNotification(string achievementName, string achievementCategory)
    {
        Notification newNotification = new Notification();
        newNotification.notificationType = NotificationType.ACHIEVEMENT;
        newNotification.titleText = Facades<LocalisationFacade>.Instance.GetString("Achievement/NotificationTitle");
        newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString(
            "Achievement/" + achievementName);
        ScreenManagerNotificationPopUp.notificationBacklog.Enqueue(newNotification);

    }

    
    public static void queueNewItemNotification(ExpenadableItem itemGained)
    {
        queueNewItemNotification(itemGained.GetName());
    }

    /// <summary>
    /// The three turret kinds share one subtitle, and an unmatched name leaves the subtitle empty
    /// but still queues the entry.
    /// </summary>
    public static void queueNewItemNotification(string itemGained)
    {
        Notification newNotification = new Notification();
        newNotification.notificationType = NotificationType.ITEM;
        newNotification.titleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Pickup");

        switch (itemGained)
        {
            case "HealthPickup":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemHealth");
                break;
            }
            case "SpeedPickup":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemSpeed");
                break;
            }
            case "PowerPickup":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemWeaponBoost");
                break;
            }
            case "AutoFirePickup":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemAuto");
                break;
            }
       
            case "Strike":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemAirstrike");
                break;
            }
            case "TurretGun":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemGun");
                break;
            }
            case "TurretFire":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemGun");
                break;
            }
            case "TurretMissile":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemGun");
                break;
            }
            case "TeamAssemble":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemTeam");
                break;
            }
            case "Grenade":
            {
                newNotification.subtitleText = Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemGrenade");
                break;
            }

        }

        ScreenManagerNotificationPopUp.notificationBacklog.Enqueue(newNotification);
    }


    /// <summary>
    /// Eases 0 to 1: t=0 gives 1 − 1³ = 0, t=0.5 gives 1 − 0.5³ = 0.875 and t=1 gives 1, so most of
    /// the change comes early.
    /// </summary>
    private float EaseFunc_FAST_IN_SLOW_OUT(float t)
    {
        return 1 - Mathf.Pow((1 - Mathf.Cos(
            ((1 - t) * Mathf.PI))) / 2.0f, 3);
    }
}
