/*
 * Options controller whose SetupUI override is empty, so showing it performs no UI setup.
 */
using UnityEngine;

public class CreditsOptionsUIController : UIOptionsController 
{
	public override void SetupUI ()
	{
	
	}
}
