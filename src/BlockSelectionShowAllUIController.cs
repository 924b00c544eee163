/*
 * Drives the toggle that switches the block list between all blocks and only the player's blocks.
 * On each press, it sets the title from one of two localization keys based on the toggle value. It
 * shows the valor points view only while the toggle is on, and then raises ToggleWasPressed. While
 * enabled, it also listens for archive updates to keep the valor point count current.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIToggle))]
public class BlockSelectionShowAllUIController : MonoBehaviour
{
    [SerializeField]
    private UILabel titleLabel = null;
    [SerializeField]
    private UILabel valorPointsLabel = null;
    [SerializeField]
    private UIWidget valorPointsView = null;

    private UIToggle toggle;

    public UILabel TitleLabel { get { return this.titleLabel; } }
    public UILabel ValorPointsLabel { get { return this.valorPointsLabel; } }
    public UIWidget ValorPointsView { get { return this.valorPointsView; } }

    //	Model
    public UIToggle Toggle
    {
        get
        {
            if (this.toggle == null)
            {
                this.toggle = this.GetComponent<UIToggle>();
            }
            return this.toggle;
        }
    }
    public event Action<BlockSelectionShowAllUIController> ToggleWasPressed = null;

	public void OnEnable()
    {
        ArchiveController.SharedController.ArchiveInfoUpdated += ArchiveInfoWasUpdated;
    }
    
	public void OnDisable()
    {
        // OnEnable reads SharedController directly. Unsubscribing is skipped when no shared
        // controller exists, so the getter is not called just to remove a handler.
        if (ArchiveController.IsSharedControllerCreated)
        {
            ArchiveController.SharedController.ArchiveInfoUpdated -= ArchiveInfoWasUpdated;
        }
    }

    private void ArchiveInfoWasUpdated(ArchiveController controller)
    {
        // The count updates even while the valor view is hidden, so it is already correct when the
        // view is shown.
        this.ValorPointsLabel.text = ArchiveController.SharedController.ValorPoints.ToString();
    }

    public void OnTogglePressed()
    {
        this.TitleLabel.text = Toggle.value ? Localization.Get("BlockSelection_OnlyMyBlocks") : Localization.Get("BlockSelection_AllBlocks");
        this.ValorPointsLabel.text = ArchiveController.SharedController.ValorPoints.ToString();
        this.ValorPointsView.gameObject.SetActive(Toggle.value);
        EventUtilities.Notify(this.ToggleWasPressed, this);
    }

}
