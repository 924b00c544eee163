/*
 * A menu view root with no extra behaviour, whose View stays None.
 */
using UnityEngine;

public class LoadingUIRoot : MenuViewRoot
{
}
