/*
 * One dot in the indicator row. SetupUI shows its sprite only when Selected is true, and the
 * container sets Selected by comparing the cell's position with ActualIndex.
 */
using UnityEngine;

public class BlockSelectionIndicatorUICellController : MonoBehaviour
{
    [SerializeField]
    private UISprite imageSprite = null;

    private UIWidget widget;

    public UISprite ImageSprite { get { return this.imageSprite; } }
    public int Index { get; set; }
    public bool Selected { get; set; }
    public UIWidget Widget
    {
            get { return this.widget ?? (this.widget = GetComponent<UIWidget>()); }
    }


    public void SetupUI()
    {
        this.ImageSprite.enabled = Selected;
    }

}
