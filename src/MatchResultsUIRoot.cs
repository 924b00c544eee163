/*
 * Root of the results screen. It plays its presentation tweeners forward on Start, passes the
 * local player's turret to the results view controller whenever the turret is assigned, and
 * re-raises the close button as an event carrying itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class MatchResultsUIRoot : MonoBehaviour
{
    #region - Instance Variables -

    public event Action<MatchResultsUIRoot> CloseButtonPressed;
    
    [SerializeField] private List<UITweener> presentationTweeners;
    private UIRoot root;

    [SerializeField] private ResultsViewUIController resultsViewController;
    private Turret localPlayerTurret;

    #endregion

    #region - Instance Methods/Properties -

    public List<UITweener> PresentationTweeners { get { return presentationTweeners; } }

    public UIRoot Root
    {
        get
        {
            // Caches the UIRoot that RequireComponent guarantees, looking it up on first access.
            if(root == null)
                root = GetComponent<UIRoot>();
            return root;
        }
    }

    public ResultsViewUIController ResultsViewController { get { return resultsViewController; } }
    
    public Turret LocalPlayerTurret
    {
        get { return localPlayerTurret; }
        // Assigning the turret rebuilds the results UI at once, so resultsViewController must
        // already be set. Each new assignment runs the setup again.
        set 
        {  
            localPlayerTurret = value;
            SetupUI();
        }
    }
    
    public void Start()
    {
        PlayPresentationTweeners(true);
    }

    private void PlayPresentationTweeners(bool forward)
    {
        UIExtensions.PlayTweeners(PresentationTweeners, forward);
    }

    public void SetupUI()
    {
        ResultsViewController.SetupUI(LocalPlayerTurret);
    }
    
    public void OnCloseButtonPressed()
    {
        EventUtilities.Notify(CloseButtonPressed, this);
    }

    #endregion
}
