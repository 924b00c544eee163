/*
 * Tutorial overlay root. It plays its presentation tweeners forward on Start and raises
 * ItemPressed with itself when OnItemPressed is called. The background widget and step configs are
 * exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof(UIRoot))]
public class TutorialUIRoot : MonoBehaviour
{
    #region - Instance Variables -

    public event Action<TutorialUIRoot> ItemPressed;
    
    [SerializeField] private List<UITweener> presentationTweeners;
    [SerializeField] private UIWidget background;

    [SerializeField] private List<TutorialStepUIConfig> stepsConfigs;

    #endregion

    #region - Instance Methods/Properties -

    public List<UITweener> PresentationTweeners { get { return presentationTweeners; } }
    public UIWidget Background { get { return background; } }
    public List<TutorialStepUIConfig> StepsConfigs { get { return stepsConfigs; } }
    
    public void Start()
    {
        PlayPresentationTweeners(true);
    }

    private void PlayPresentationTweeners(bool forward)
    {
        UIExtensions.PlayTweeners(PresentationTweeners, forward);
    }
    
    /// <summary>
    /// TutorialUIController listens for this event and only relays it when the sender is its own
    /// root.
    /// </summary>
    public void OnItemPressed()
    {
        EventUtilities.Notify(ItemPressed, this);
    }

    #endregion
}
