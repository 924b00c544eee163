/*
 * Loads the first scene from a reset world and checks it ends in MainMenu with Play Game Services
 * signed in, the local player identified and the store initialised with both block pack product
 * IDs.
 */
using Prime31;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstSceneSignsInInitialisesTheStoreAndLoadsMainMenu ()
	{
		World.Reset ();
		FirstScene.Register ();

		Application.LoadLevel (FirstScene.Name);
		EngineHost.RunUntil (() => Application.loadedLevelName == "MainMenu", 100);

		Assert.Equal ((int)SceneConfig.Scenes.MainMenu, Application.loadedLevel);
		Assert.True (PlayGameServices.isSignedIn ());
		Assert.Equal ("player1", GameNetwork.Instance.LocalPlayer.Identifier);
		Assert.True (StoreController.SharedController.IsStoreInitialized);
		Assert.Equal (new[] { "block_pack_1", "block_pack_2" }, StoreController.SharedController.ProductIDs);
		Assert.Empty (EngineHost.Exceptions);
	}
}
