/*
 * Holds inspector-set data for one news entry: a sprite name that code can only read, plus a title
 * and description that can be overwritten.
 */
using UnityEngine;

public class NewsItem : MonoBehaviour {
    [SerializeField] private string spriteName;
    [SerializeField] private string title;
    [SerializeField] private string description;

    public string SpriteName
    {
        get {
            return spriteName;
        }
    }

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }
}
