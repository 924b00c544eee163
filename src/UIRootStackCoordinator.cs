/*
 * Keeps a stack of UI roots in which only the most recently pushed root accepts input. Each push
 * or pop rechecks every root: the top one is made responsive and all others unresponsive. This is
 * done by sending RootResponsivenessChanged and toggling the colliders of child UIButtons. A
 * single default instance is loaded through SingletonUtility on first access.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRootStackCoordinator : MonoBehaviour
{
    #region - Class Variables -

    private const string DefaultCoordinatorName = "UI Root Stack Coordinator";
    private static UIRootStackCoordinator defaultCoordinator;

    #endregion

    #region - Instance Variables -

    private List<UIRoot> roots;

    #endregion

    #region - Instance Methods/Properties -

    public static bool DefaultCoordinatorCreated { get { return defaultCoordinator != null; } }

    public static UIRootStackCoordinator DefaultCoordinator
    {
        get
        {
            if(!DefaultCoordinatorCreated)
                defaultCoordinator = SingletonUtility.LoadSingleton<UIRootStackCoordinator>(DefaultCoordinatorName);
            return defaultCoordinator;
        }
    }

    private List<UIRoot> Roots
    {
        get
        {
            if(roots == null)
                roots = new List<UIRoot>();
            return roots;
        }
    }

    public void PushRoot(UIRoot root)
    {


        // A null root is ignored and leaves the stack unchanged.
        if(root == null)
            return;

        // Duplicates are allowed. Remove deletes only the first match, so a root pushed twice
        // stays in the stack after one pop.
        Roots.Add(root);
        UpdateRootResponsiveness();

    }

    private void UpdateRootResponsiveness()
    {
        // With an empty stack nothing is re-enabled. The root just popped stays unresponsive.
        if(Roots.Count <= 0)
            return;

        foreach(UIRoot root in Roots)
        {
            bool allowed = IsRootAllowed(root);
            SetRootResponsive(root, allowed);
        }
    }

    private void SetRootResponsive(UIRoot root, bool responsive)
    {
        if(root == null)
            return;
        
        // DontRequireReceiver lets roots without a RootResponsivenessChanged method take the
        // message without an error.
        root.SendMessage("RootResponsivenessChanged", responsive, 
                         SendMessageOptions.DontRequireReceiver);
        
        UIButton[] buttons = root.GetComponentsInChildren<UIButton>();
        if(buttons != null)
        {
            foreach(UIButton button in buttons)
            {
                Collider collider = button.GetComponent<Collider>();
                if(collider != null)
                    collider.enabled = responsive;
            }
        }
    }
    
    public bool PopRoot(UIRoot root)
    {
        // The root is disabled before removal, even if it was never in the stack.
        SetRootResponsive(root, false);
        bool removed = Roots.Remove(root);
        UpdateRootResponsiveness();
        return removed;
    }

    public UIRoot ResponsiveRoot { get { 
            return Roots.Count > 0 ? Roots[Roots.Count-1] : null; } }

    /// <summary>
    /// True when the stack is empty or the root is the top. With stack A then B, only B is allowed.
    /// </summary>
    public bool IsRootAllowed(UIRoot root) { return ResponsiveRoot == null || ResponsiveRoot.Equals(root);}

    #endregion
}
