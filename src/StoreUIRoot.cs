/*
 * Acts as the store menu root. It forwards item selection from its pages, and restore presses, as
 * its own events for StoreUIController. Every page is hooked on enable and unhooked on disable, so
 * any page can report a selection even while it is hidden.
 */
using System;

public class StoreUIRoot : DropDownUIRoot
{
	public event Action<StoreUIRoot, StoreItemConfig> ElementSelected;
	public event Action<StoreUIRoot> RestorePressed;

	#region MenuViewRoot implementation

	public override MenuViewSet View { get { return MenuViewSet.Store; } }

	#endregion

	public override void OnEnable()
	{
		base.OnEnable();
		this.BeginListeningToPagesTablesEvents();
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		this.EndListeningToPagesTablesEvents();
	}

	private void BeginListeningToPagesTablesEvents()
	{
		// All pages are hooked at once, not just the selected one.
		foreach (UIStorePageController controller in this.Pages)
		{
			controller.ElementSelected += ElementWasSelected;
		}
	}
	
	private void EndListeningToPagesTablesEvents()
	{
		foreach (UIStorePageController controller in this.Pages)
		{
			controller.ElementSelected -= ElementWasSelected;
		}
	}
	
	/// <summary>
	/// Adds this root as the sender to the selected item.
	/// </summary>
	public void ElementWasSelected( StoreItemConfig element )
	{
		EventUtilities.Notify(this.ElementSelected, this, element);
	}
	
	public void RestoreWasPressed()
	{
		EventUtilities.Notify(this.RestorePressed, this);
	}
}
