/*
 * A drop-down page root that reports itself as the Collection menu view.
 */
using UnityEngine;

public class ArchiveUIRoot : DropDownUIRoot
{
	public override MenuViewSet View { get { return MenuViewSet.Collection; } }
}
