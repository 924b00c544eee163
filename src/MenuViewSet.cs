/// <summary>
/// Identifies which group of menu views is shown; None means no set.
/// </summary>
public enum MenuViewSet
{
    None,
    Store,
    Collection,
    PlayNews,
    SocialMenu,
    Options,
}
