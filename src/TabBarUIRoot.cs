/*
 * View side of the tab bar. It holds the ordered tab toggles and raises a commit event when a
 * tab's handler runs while that tab's toggle is on. It also raises reset events from its debug
 * buttons. Disabling the toggles' box colliders makes the tabs unclickable, and TabBarUIController
 * does this while tutorials run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TabBarUIRoot : MonoBehaviour
{
    #region - Instance Variables -
    
    public event Action<TabBarUIRoot> CommitStoreTabPressed;
    public event Action<TabBarUIRoot> CommitCollectionTabPressed;
    public event Action<TabBarUIRoot> CommitPlayNewsTabPressed;
    public event Action<TabBarUIRoot> CommitSocialTabPressed;
    public event Action<TabBarUIRoot> CommitOptionsTabPressed;

    public event Action<TabBarUIRoot> ResetLevelPressed;
    public event Action<TabBarUIRoot> ResetBlocksPressed;
    public event Action<TabBarUIRoot> ResetValorPressed;

    private UIRoot root;

    /// <summary>
    /// Order is Store, Collection, Play/News, Social, Options, matching the indices used by the tab
    /// handlers and the controller's enum-minus-one lookup.
    /// </summary>
    [SerializeField] private List<UIToggle> toggles;
    [SerializeField] private UIWidget debugUI;

    #endregion

    #region - Instance Methods/Properties -
    
    public UIRoot Root { get { return root ?? (root = GetComponent<UIRoot>());}}
    public List<UIToggle> Toggles { get {return toggles;}}
    public UIWidget DebugUI { get { return debugUI; }}

    private void PushRoot()
    {
        UIRootStackCoordinator.DefaultCoordinator.PushRoot(Root);
    }

    private void PopRoot()
    {
        // Checks DefaultCoordinatorCreated first because reading DefaultCoordinator would load a
        // new coordinator when none exists.
        if(Root == null || !UIRootStackCoordinator.DefaultCoordinatorCreated)
            return;

        UIRootStackCoordinator.DefaultCoordinator.PopRoot(Root);
    }
    
    public void EnableToggles(bool activate)
    {
        foreach(UIToggle toggle in Toggles)
        {
            // Every toggle needs a BoxCollider, otherwise collider is null here and the next line
            // throws.
            BoxCollider collider = toggle.GetComponent<BoxCollider>();
            collider.enabled = activate;
        }
    }

    public void ShowDebugUI(bool show)
    {
        if(DebugUI == null)
            return;
        
        DebugUI.gameObject.SetActive(show);    
    }
    
    public void OnStoreTabPressed()
    {
        int index = 0;
        // A tab handler can run when its toggle turns off as well as on. Only the tab that ends up
        // checked raises its commit event.
        if(Toggles[index].value == true)
            EventUtilities.Notify(CommitStoreTabPressed, this);
    }

    public void OnCollectionTabPressed()
    {
        int index = 1;
        if(Toggles[index].value == true)
            EventUtilities.Notify(CommitCollectionTabPressed, this);
    }

    public void OnPlayNewsTabPressed()
    {
        int index = 2;
        if(Toggles[index].value == true)
            EventUtilities.Notify(CommitPlayNewsTabPressed, this);
    }

    public void OnSocialTabPressed()
    {
        int index = 3;
        if(Toggles[index].value == true)
            EventUtilities.Notify(CommitSocialTabPressed, this);
    }

    public void OnOptionsTabPressed()
    {
        int index = 4;
        if(Toggles[index].value == true)
            EventUtilities.Notify(CommitOptionsTabPressed, this);
    }

    public void ResetLevelWasPressed()
    {
        EventUtilities.Notify(ResetLevelPressed, this);
    }

    public void ResetValorWasPressed()
    {
        EventUtilities.Notify(ResetValorPressed, this);
    }

    public void ResetBlocksWasPressed()
    {
        EventUtilities.Notify(ResetBlocksPressed, this);
    }
    #endregion
}
