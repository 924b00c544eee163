/*
 * Store page that can be flagged as a bundle page. Its reload overrides have empty bodies, so
 * reload calls change nothing here. ElementWasSelected lets subclasses raise ElementSelected with
 * a store item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UIStorePageController : UIPageController
{
    [SerializeField]
    private bool isBundlePage;
    public event Action<StoreItemConfig> ElementSelected;

    public bool IsBundlePage
    {
        get
        {
            return isBundlePage;
        }
    }

    public override void ReloadData(List<BlockArchiveItem> items)
    {
    }

    public override void ReloadItems()
    {
    }

    protected void ElementWasSelected(StoreItemConfig element)
    {
        EventUtilities.Notify(ElementSelected, element);
    }
}
