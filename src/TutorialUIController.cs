/*
 * Re-raises presses from its assigned TutorialUIRoot as its own itemPressed event. It subscribes
 * in Start only if a root is set by then, and unsubscribes on destroy.
 */
using UnityEngine;
using System;

public class TutorialUIController : MonoBehaviour
{
    #region - Instance Variables -

    public event Action<TutorialUIController> itemPressed;
    [SerializeField] private TutorialUIRoot uiRoot;

    #endregion

    #region - Instance Methods/Properties -

    public TutorialUIRoot UIRoot
    {
        get { return uiRoot; }
        // The setter does not subscribe. A root assigned after Start is never listened to.
        set { uiRoot = value; }
    }

    public void Start()
    {
        if(UIRoot == null)
            return;
        
        BeginListeningToRootEvents();
    }

    public void OnDestroy()
    {
        EndListeningToRootEvents();
    }

    private void BeginListeningToRootEvents()
    {
        if(UIRoot == null)
            return;
        
        UIRoot.ItemPressed += ItemWasPressed;
    }

    private void EndListeningToRootEvents()
    {
        if(UIRoot == null)
            return;
        
        UIRoot.ItemPressed -= ItemWasPressed;
    }

    private void ItemWasPressed(TutorialUIRoot root)
    {
        // Ignores presses reported by any root other than the assigned one.
        if(UIRoot == null || UIRoot != root)
            return;
        
        EventUtilities.Notify(itemPressed, this);
    }

    #endregion
}
