// Stand-in for the NGUI library (not the real library): buttons, inputs and containers. They keep
// their state and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	[System.NonSerialized]
	protected Color mDefaultColor;
	[System.NonSerialized]
	protected bool mInitDone;

	/// <summary>
	/// Taken on first use from the widget on the tween target (this object when none is set).
	/// </summary>
	public Color defaultColor
	{
		get
		{
			if (!mInitDone)
			{
				OnInit();
			}
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone)
			{
				OnInit();
			}
			mDefaultColor = value;
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		UIWidget widget = target.GetComponent<UIWidget>();
		mDefaultColor = widget != null ? widget.color : Color.white;
	}
}

public class UIButton : UIButtonColor
{
	[SerializeField]
	protected string mNormalSprite;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set { mNormalSprite = value; }
	}
}

public class UIToggle : MonoBehaviour
{
	[SerializeField]
	protected bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set { mIsActive = value; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	/// <summary>
	/// Never called here: there is no dragging.
	/// </summary>
	public OnDragFinished onDragFinished;

	[SerializeField]
	protected float mValue = 1f;

	/// <summary>
	/// Clamped to 0..1.
	/// </summary>
	public float value
	{
		get { return mValue; }
		set { mValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
	public UILabel label;

	[SerializeField]
	protected string mValue = "";

	public string value
	{
		get { return mValue; }
		set { mValue = value; }
	}
}

/// <summary>
/// Lays its children out in one row, cellWidth apart, in child order or by onCustomSort.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public System.Comparison<Transform> onCustomSort;

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; i++)
		{
			list.Add(myTrans.GetChild(i));
		}
		if (onCustomSort != null)
		{
			list.Sort(onCustomSort);
		}
		return list;
	}

	/// <summary>
	/// Takes the child out of the grid and closes the gap; false when it was not a child.
	/// </summary>
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform)
		{
			return false;
		}
		t.parent = null;
		Reposition();
		return true;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			Transform t = list[i];
			t.localPosition = new Vector3(cellWidth * i, 0f, t.localPosition.z);
		}
	}
}

public class UITable : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
	private UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	/// <summary>
	/// There is no content to scroll, so the view is always at its start.
	/// </summary>
	public void ResetPosition()
	{
	}
}
