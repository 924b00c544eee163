/*
 * Shared container, loaded from a prefab on first access, that exposes the NewsItem components
 * found under its assigned news list object and builds that list lazily.
 */
using UnityEngine;

public class NewsContainer : MonoBehaviour {
    // Constants
    public const string PrefabName = "News Container";

    // Static Properties
    private static NewsContainer sharedContainer;
    public static NewsContainer SharedContainer
    {
        get {
            if (! IsSharedContainerCreated) sharedContainer = SingletonUtility.LoadSingleton<NewsContainer>(PrefabName);
            return sharedContainer;
        }
    }
    public static bool IsSharedContainerCreated
    {
        get { return sharedContainer != null; }
    }

    // Members
    [SerializeField] private GameObject newsList;
    private ChildComponentList<NewsItem> newsItems;
    
    // Properties
    public GameObject NewsList { get { return newsList; } }
    /// <summary>
    /// When newsList is unassigned the loader returns null, which is not cached, so each read tries
    /// again.
    /// </summary>
    public ChildComponentList<NewsItem> NewsItems { get { return newsItems ?? (newsItems = LoadItemConfigs()); } }

    // Methods
    /// <summary>
    /// Load the news items found under the news list object.
    /// </summary>    
    private ChildComponentList<NewsItem> LoadItemConfigs()
    {
        if (newsList == null) return null;
        return new ChildComponentList<NewsItem>(newsList, false);
    }
}
