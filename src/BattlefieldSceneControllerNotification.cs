/*
 * Notification published with a BattlefieldSceneController as sender, which also exposes that
 * controller through a typed Controller property.
 */
#region Using Directives


using UnityEngine;

#endregion

public class BattlefieldSceneControllerNotification : Notification {
	
	#region Accessors
	
	public BattlefieldSceneController Controller {
		get;
		set;
	}
	
	#endregion
	
	#region BattlefieldSceneControllerNotification
	
	public BattlefieldSceneControllerNotification(BattlefieldSceneController controller, string name) : base(controller, name) {
		Controller = controller;
	}
	
	#endregion
}
