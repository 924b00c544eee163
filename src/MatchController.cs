/*
 * Keeps one shared controller, loaded from a prefab on first access, that rebuilds a live match
 * for every gameplay load. When a GameplayControllerLoaded notification arrives with a controller,
 * any earlier match copy is destroyed and the configured MatchConfig prefab is cloned under this
 * object. The clone's components are then started, MatchInstanceCreated is raised, and finally the
 * clone is handed the gameplay controller. Quit requests are forwarded to the current clone.
 */
using System;
using UnityEngine;

public class MatchController : MonoBehaviour
{
    // Constants
    public const string PrefabName = "Match Controller";

    // Static Properties
    private static MatchController sharedController;
    public static MatchController SharedController
    {
        get
        {
            // The instance is created lazily and cached in the static field, so later reads return
            // the same object.
            if (!IsSharedControllerCreated) sharedController = SingletonUtility.LoadSingleton<MatchController>(PrefabName);
            return sharedController;
        }
    }
    public static bool IsSharedControllerCreated
    {
        get { return sharedController != null; }
    }

    // Members
    [SerializeField] private MatchConfig matchConfig;
    /// <summary>
    /// The running clone of matchConfig; matchConfig itself stays the configured prefab.
    /// </summary>
    private MatchConfig matchInstance;

    // Events
    public event Action<MatchController, MatchConfig> MatchInstanceCreated;

    // Properties
    public MatchConfig MatchConfig
    {
        get { return matchConfig; }
        set { matchConfig = value; }
    }

    // Methods
    public void HandleQuit()
    {
        if (matchInstance == null) return;
        matchInstance.HandleQuit();
    }

    public void Awake()
    {
        BeginListeningToGameplayNotifications();
    }

    public void OnDestroy()
    {
        EndListeningToGameplayNotifications();
    }

    private void BeginListeningToGameplayNotifications()
    {
        // The last argument matches the public handler GameplayControllerDidLoad below, and this
        // subscription is paired with the removal made from OnDestroy.
        NotificationCenter.DefaultCenter.AddSubscriber(this, "GameplayControllerLoaded", "GameplayControllerDidLoad");
    }

    public void GameplayControllerDidLoad(GameplayNotification notification)
    {
        // Without a configured prefab or a gameplay controller nothing is rebuilt, and any
        // existing clone is left in place.
        if (MatchConfig == null || notification == null) return;

        GameplayController gameplayController = notification.Controller;
        if (gameplayController == null) return;

        DestroyMatchInstance();

        CreateMatchInstance();
        matchInstance.GameplayDidLoad(gameplayController);
    }

    private void DestroyMatchInstance()
    {
        if (matchInstance == null) return;

        // Unity's Destroy takes effect at the end of the frame, so detaching first removes the old
        // clone from this object's children at once, before the new clone is parented here.
        matchInstance.transform.parent = null;
        Destroy(matchInstance.gameObject);
    }

    private void CreateMatchInstance()
    {
        GameObject matchInstanceObject = Instantiate(MatchConfig.gameObject) as GameObject;
        matchInstanceObject.transform.parent = transform;
        matchInstanceObject.name = MatchConfig.name;
        matchInstance = matchInstanceObject.GetComponent<MatchConfig>();
        matchInstance.Prefab = MatchConfig;
        matchInstance.StartComponents();

        // Listeners receive the clone after StartComponents has run and before GameplayDidLoad is
        // called.
        EventUtilities.Notify(MatchInstanceCreated, this, matchInstance);
    }

    private void EndListeningToGameplayNotifications()
    {
        if (!NotificationCenter.DefaultCenterCreated) return;
        NotificationCenter.DefaultCenter.RemoveSubscriber(this, "GameplayControllerLoaded", "GameplayControllerDidLoad");
    }
}
