/*
 * Ties a loading view root to the base menu controller, adding nothing.
 */
using UnityEngine;

public class LoadingUIController : MenuViewController<LoadingUIRoot>
{
}
