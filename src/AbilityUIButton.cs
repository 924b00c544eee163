/*
 * Drives one ability button's look from three values: whether interaction is enabled, the
 * ability's sprite name and a fill amount. Each setter stores its value and then reapplies the
 * whole look through SetupButton, which also runs once in Start, so the values can be set in any
 * order. Presses are reported through the Pressed event, and a pop-out animation plays only when a
 * tweener is assigned.
 */
using UnityEngine;

public class AbilityUIButton : MonoBehaviour
{
	#region Events
	public event System.Action<AbilityUIButton> Pressed;
	#endregion

	#region Fields
	[SerializeField] private UIButton button;
	[SerializeField] private UISprite arrowSprite;

	private UIWidget    widget;

	private bool        interactionEnabled;
	private string      abilitySprite;
	private float       fillAmount;

	[SerializeField] private UISprite          fillableSprite;
	[SerializeField] private UISprite          backgroundSprite;

	[SerializeField] private UITweener         popOutTweener;
	#endregion

	#region Properties
	public Actor   Actor   { get; set; }
	public Ability Ability { get; set; }

	public UIButton Button
	{
		get
		{
			// When no button is assigned in the inspector, this falls back to the first UIButton
			// found on this object or its children and keeps that result.
			return button ?? (button = GetComponentInChildren<UIButton>());
		}
	}

	public UISprite ArrowSprite
	{
		get
		{
			return arrowSprite;
		}
	}

	public UIWidget Widget
	{
		get
		{
			return widget ?? (widget = GetComponent<UIWidget>());
		}
	}

	public bool InteractionEnabled
	{
		set
		{
			interactionEnabled = value;
			SetupButton();
		}
		get
		{
			return interactionEnabled;
		}
	}

	public string AbilitySprite
	{
		get
		{
			return abilitySprite;
		}
		set
		{
			abilitySprite = value;
			SetupButton();
		}
	}

	public float FillAmount
	{
		set
		{
			// Values outside 0..1 are clamped; for example, 1.3 is stored as 1.
			fillAmount = Mathf.Clamp01(value);
			SetupButton();
		}
		get
		{
			return fillAmount;
		}
	}

	private UISprite FillableSprite
	{
		get
		{
			return fillableSprite;
		}
	}
	
	private UISprite BackgroundSprite
	{
		get
		{
			return backgroundSprite;
		}
	}
	
	public UITweener PopOutTweener
	{
		get
		{
			return popOutTweener;
		}
	}
	#endregion

	#region MonoBehaviour
	public void Start()
	{
		SetupButton();
	}
	#endregion

	#region Public methods
	public void AnimatePopOut()
	{
		if (PopOutTweener == null)
		{
			return;
		}
		PopOutTweener.PlayForward();
	}

	public void ButtonWasPressed()
	{
		this.Notify(Pressed);
	}
	#endregion

	#region Private methods
	private void SetupButton()
	{
		if (Button == null)
		{
			return;
		}
		// The arrow sprite is shown only while interaction is enabled, and the same sprite name is
		// applied to the button and to both layered sprites.
		Button.isEnabled = InteractionEnabled;
		SetSpriteActive(ArrowSprite, InteractionEnabled);
		Button.normalSprite = AbilitySprite;
		FillableSprite.spriteName = AbilitySprite;
		BackgroundSprite.spriteName = AbilitySprite;
		SetupFillAmount();
	}

	private void SetSpriteActive(UISprite sprite, bool active)
	{
		if (sprite == null)
		{
			return;
		}
		sprite.gameObject.SetActive(active);
	}

	private void SetupFillAmount()
	{
		if (FillableSprite == null)
		{
			return;
		}
		// The fill is inverted: a FillAmount of 0.25 leaves the overlay sprite 0.75 filled, and a
		// FillAmount of 1 empties it.
		FillableSprite.fillAmount = 1f - FillAmount;
	}
	#endregion
}
