/*
 * Shows one social page at a time and re-raises the events of that page, and of the drop-down, as
 * this root's own events. The root is wired only to the selected page. Setting PageSelected
 * unhooks the old page and hooks the new one through the page's
 * AcceptBeginListening/AcceptEndListening calls. Those calls come back into the
 * VisitBeginListening/VisitEndListening overload that matches the page's concrete type. The
 * drop-down is hooked only while the root is enabled.
 */
using System;
using System.Collections.Generic;

public class SocialUIRoot : MenuViewRoot
{
	[UnityEngine.SerializeField]
	private List<UISocialPageController> pages;
	[UnityEngine.SerializeField]
	private IconLabelDropDownUIController dropDownOptions;

	public event Action<SocialUIRoot, int> SocialDropDownSelectionChanged;
	public event Action<SocialUIRoot, SocialUIUserController> FriendSelected;
	public event Action<SocialUIRoot, SocialUIGroupController> GroupSelected;
	public event Action<SocialUIRoot, SocialFriendsUIPageController, SocialUIUserController, ChatMessage> FriendSendButtonPressed;
    public event Action<SocialUIRoot, SocialGroupsUIPageController, SocialUIGroupController, ChatMessage> GroupSendButtonPressed;
	
	/// <summary>
	/// Index of the page whose events are currently hooked. It starts at 0, so the first unhook
	/// targets page 0.
	/// </summary>
	private int pageSelected;
	
	#region MenuViewRoot implementation

	public override MenuViewSet View { get { return MenuViewSet.SocialMenu; } }
	
	#endregion
	
	public List<UISocialPageController> Pages
	{
		get
		{
			return this.pages;
		}
	}
	
	public IconLabelDropDownUIController DropDownOptions
	{
		get
		{
			return this.dropDownOptions;
		}
	}
	
	public int PageSelected
	{
		get 
		{
			return this.pageSelected;	
		}
		set
		{
			// The old page is unhooked before the index changes, so at most one page's handlers
			// stay attached. Removing a C# event handler that was never added does nothing, so the
			// first assignment is harmless.
			this.EndListeningToPagesTablesEvents();
			this.pageSelected = value;
			this.BeginListeningToPagesTablesEvents();
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Paired with the removal in OnDisable, so a disabled root raises no drop-down changes.
		// The drop-down field must be assigned before enable, or this line throws.
		this.DropDownOptions.DropDownSelectionChanged += SocialDropDownSelectionWasChanged;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		this.DropDownOptions.DropDownSelectionChanged -= SocialDropDownSelectionWasChanged;
	}
	
	public void SetupDropDownMenu()
	{
		if(this.DropDownOptions == null)
		{
			return;
		}
		this.DropDownOptions.ReloadData();
		// Activates the page at the drop-down's current index but leaves the other pages as they
		// are. SetSocialCategory is what hides them.
		this.Pages[this.DropDownOptions.SelectedIndex].gameObject.SetActive(true);
	}
	
	public void ReloadItemsData( int index )
	{
		if( this.Pages == null )
		{
			return;
		}
		
		// Assigned through the property, not the field, so the page's listeners move along with
		// the index.
		this.PageSelected = index;
		this.Pages[this.pageSelected].SetupUI();
		// Runs after SetupUI so the page is already filled when it becomes visible and fades in.
		this.SetSocialCategory();
	}
	
	public void ShowTableDetail(SocialUIUserController friend)
	{
		// Detail reloads go to the selected page only. Each page decides how to show a friend or a
		// group.
		this.Pages[this.pageSelected].ReloadData(friend);
	}
	
	public void ShowTableDetail(SocialUIGroupController group)
	{
		this.Pages[this.pageSelected].ReloadData(group);
	}
	
	public void SetSocialCategory()
	{
		for( int i = 0; i< this.Pages.Count; i++)
		{
			// The tween is used only on the selected page. The other pages are just deactivated.
			TweenAlpha tween = this.Pages[i].GetComponent<TweenAlpha>();

			// For example, with two pages and PageSelected 1, page 0 is hidden and page 1 is shown
			// with its fade replayed from the start.
			if( this.PageSelected == i )
			{
				this.Pages[i].gameObject.SetActive(true);
				tween.ResetToBeginning();
				tween.PlayForward();
			}
			else
			{
				this.Pages[i].gameObject.SetActive(false);
			}
		}
	}

	private void BeginListeningToPagesTablesEvents()
	{
		// Double dispatch: the page calls back the VisitBeginListening overload for its own type.
		this.Pages[this.PageSelected].AcceptBeginListening(this);
	}

	private void EndListeningToPagesTablesEvents()
	{
		this.Pages[this.PageSelected].AcceptEndListening(this);
	}

	public void SocialDropDownSelectionWasChanged(IconLabelDropDownUIController controller, int index)
	{
		// The drop-down controller is dropped. Listeners receive this root and the new index.
		EventUtilities.Notify(this.SocialDropDownSelectionChanged, this, index);
	}

	public void FriendWasSelected(SocialUIUserController element)
	{
		EventUtilities.Notify(this.FriendSelected, this, element);
	}

	public void GroupWasSelected(SocialUIGroupController element)
	{
		EventUtilities.Notify(this.GroupSelected, this, element);
	}

	public void FriendSendButtonWasPressed(SocialFriendsUIPageController page, SocialUIUserController friend, ChatMessage message)
	{
		EventUtilities.Notify(this.FriendSendButtonPressed, this, page, friend, message);
	}

	public void GroupSendButtonWasPressed(SocialGroupsUIPageController page, SocialUIGroupController group, ChatMessage message)
	{
		EventUtilities.Notify(this.GroupSendButtonPressed, this, page, group, message);
	}
	
	/// <summary>
	/// Friends pages report user selection and friend message sends.
	/// </summary>
	public void VisitBeginListening( SocialFriendsUIPageController controller )
	{
		controller.Pressed += FriendWasSelected;
		controller.SendButtonPressed += FriendSendButtonWasPressed;
	}

	/// <summary>
	/// Groups pages report the same two actions, but with group types.
	/// </summary>
	public void VisitBeginListening( SocialGroupsUIPageController controller )
	{
		controller.Pressed += GroupWasSelected;
		controller.SendButtonPressed += GroupSendButtonWasPressed;
	}

	public void VisitEndListening( SocialFriendsUIPageController controller )
	{
		controller.Pressed -= FriendWasSelected;
		controller.SendButtonPressed -= FriendSendButtonWasPressed;
	}

	public void VisitEndListening( SocialGroupsUIPageController controller )
	{
		controller.Pressed -= GroupWasSelected;
		controller.SendButtonPressed -= GroupSendButtonWasPressed;
	}
}
