/*
 * Sigil UI variant that adds an inspector-assigned label, exposed read-only, whose text
 * RefreshHowManyLabel writes.
 */
using UnityEngine;

public class CollectionSigilUIComponent : SigilUIComponent
{
    #region UI Properties

    [SerializeField]
    private UILabel howManyLabel;

    #endregion

    #region Accessors

    public UILabel HowManyLabel
    {
        get
        {
            return howManyLabel;
        }
    }

    #endregion

    #region Methods

    public void RefreshHowManyLabel()
    {
        howManyLabel.text = "x0";
    }

    #endregion
}
