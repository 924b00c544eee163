/*
 * One icon cell in the ability row. It looks up the UI config for its Block and shows that
 * config's sprite, or hides its icon when no config matches. The container sets Block and Index
 * before it calls SetupUI.
 */
using UnityEngine;

public class BlockSelectionAbilityUICellController : MonoBehaviour
{
    [SerializeField]
    private UISprite imageSprite = null;
    [SerializeField]
    private UIWidget iconWidget = null;

    private Block block = null;
    private UIWidget widget;

    public UISprite ImageSprite { get { return this.imageSprite; } }
    public UIWidget IconWidget { get { return this.iconWidget; } }
    public Block Block { 
        get{ return this.block; } 
        set{ this.block = value; }
    }
    public int Index { get; set; }
    public UIWidget Widget
    {
        // Looks up the widget on first read and caches it.
        get { return this.widget ?? (this.widget = GetComponent<UIWidget>()); }
    }


    public void SetupUI()
    {
        // A cell without an icon widget skips the config lookup entirely.
        if (this.IconWidget == null)
        {
            return;
        }

        BlockAbilitiesUIConfig abilitiesUIConfig = BlockAbilitiesUIConfig.SharedConfig;
        BlockAbilityUIConfig abilityConfig = abilitiesUIConfig.GetConfig(this.Block);
        
        if (abilityConfig == null)
        {
            this.IconWidget.gameObject.SetActive(false);
            return;
        }
        
        this.ImageSprite.spriteName = abilityConfig.ElementComponent.SpriteName;
    }

}
