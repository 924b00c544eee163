using UnityEngine;

/// <summary>
/// Item data set in the editor and read-only at runtime through getters. Title and Description are
/// virtual so subclasses can change the text they expose.
/// </summary>
public class ItemConfig : MonoBehaviour
{
    [SerializeField]
    string title;  // This is the name of the Item (e.g. "Gold Mask")
    [SerializeField]
    string identifier;  // This is an ID for matching, which is really only used in the Inventory to help as a search/HashSet comparison (e.g. "gold_mask")
    [SerializeField]
    string description;
    [SerializeField]
    string iconName;

    public virtual string Title
    {
        get
        {
            return title;
        }
    }

    public string Identifier
    {
        get
        {
            return identifier;
        }
    }

    public virtual string Description
    {
        get
        {
            return description;
        }
    }

    public string IconName
    {
        get
        {
            return iconName;
        }
    }
}
