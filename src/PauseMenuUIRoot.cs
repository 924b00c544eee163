/*
 * Root of the pause menu. It plays its presentation tweeners on Start and re-raises button presses
 * and audio option changes as its own events. It subscribes to the options controller in Awake and
 * unsubscribes in OnDestroy, so option changes are relayed for this object's whole lifetime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UIRoot))]
public class PauseMenuUIRoot : MonoBehaviour
{
    #region - Instance Variables -

    public event Action<PauseMenuUIRoot> CloseButtonPressed;
    public event Action<PauseMenuUIRoot> MainMenuButtonPressed;
    /// <summary>
    /// Carries this root first, followed by the original options controller, the option name and
    /// the new value.
    /// </summary>
    public event Action<PauseMenuUIRoot, UIOptionsController, string, float> OptionValueChanged;

    [SerializeField] private List<UITweener> presentationTweeners;
    [SerializeField] private AudioOptionsUIController optionsController;
    private UIRoot root;

    #endregion

    #region - Instance Methods/Properties -
    
    public List<UITweener> PresentationTweeners {get {return presentationTweeners;}}
    public AudioOptionsUIController OptionsController { get {return optionsController;}}

    public UIRoot Root
    {
        get
        {
            if(root == null)
                root = GetComponent<UIRoot>();
            return root;
        }
    }

    public void Awake()
    {
        // Awake subscribes, so optionsController must already be assigned in the inspector; if it
        // is null, the subscription throws.
        BeginListeningToOptionsEvent();
    }

    public void OnDestroy()
    {
        EndListeningToOptionsEvent();
    }
    
    public void Start()
    {
        PlayPresentationTweeners(true);
    }

    private void BeginListeningToOptionsEvent()
    {
        OptionsController.OptionChanged += OptionWasChanged;
    }

    private void EndListeningToOptionsEvent()
    {
        OptionsController.OptionChanged -= OptionWasChanged;
    }

    private void PlayPresentationTweeners(bool forward)
    {
        UIExtensions.PlayTweeners(PresentationTweeners, forward);
    }
 
    public void SetupUI()
    {
        // Uses the serialized field directly, which is the same object the OptionsController
        // property returns.
        optionsController.SetupUI();
    }

    /// <summary>
    /// Adds this root to the arguments from the options controller and passes them on to
    /// OptionValueChanged listeners.
    /// </summary>
    private void OptionWasChanged(UIOptionsController controller, string optionName, float value)
    {
        EventUtilities.Notify(OptionValueChanged, this, controller, optionName, value);
    }
    
    public void OnCloseButtonPressed()
    {
        EventUtilities.Notify(CloseButtonPressed, this);
    }

    public void OnMainMenuButtonPressed()
    {
        EventUtilities.Notify(MainMenuButtonPressed, this);
    }

    #endregion
}
