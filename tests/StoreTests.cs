/*
 * Covers store purchases through StoreScene with GoogleIAB's test billing: paid and unpaid buys,
 * restoring a purchase that was not consumed, and receipt validation against a local
 * ReceiptServer. Each test resets the world, builds the store, starts a buy or a restore and
 * advances frames, then checks block unlock and saving, which popup shows, and
 * EngineHost.Exceptions. The delayed-validation tests use BoughtWithoutAnswer on a free port, then
 * open a server on that same port to receive the queued receipt.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
	[Fact]
	public void BuyingAPaidItemUnlocksItsBlockSavesItAndShowsTheCompletedPopup ()
	{
		World.Reset ();
		StoreScene store = StoreScene.Build ();
		GoogleIAB.TestSetPaid (true);

		store.OpenItem ().OnBuyButtonPressed ();
		EngineHost.RunFrames (5);

		Assert.True (StoreScene.BlockUnlockedAndSaved ());
		Assert.True (StoreScene.Shows<PurchaseCompletedUIRoot> ());
		Assert.False (StoreScene.Shows<PurchaseErrorUIRoot> ());
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AnUnpaidPurchaseUnlocksNothingAndShowsTheErrorAndTheNextPaidOneShowsOnePopup ()
	{
		World.Reset ();
		StoreScene store = StoreScene.Build ();

		// Billing is never set to paid here, so this buy goes unpaid.
		store.OpenItem ().OnBuyButtonPressed ();
		EngineHost.RunFrames (5);

		Assert.False (StoreScene.BlockUnlockedAndSaved ());
		Assert.True (StoreScene.Shows<PurchaseErrorUIRoot> ());
		Assert.False (StoreScene.Shows<PurchaseCompletedUIRoot> ());

		// Closed, then bought again with billing paid.
		Object.FindObjectOfType<PurchaseErrorUIRoot> ().OnCloseButtonPressed ();
		GoogleIAB.TestSetPaid (true);
		store.OpenItem ().OnBuyButtonPressed ();
		EngineHost.RunFrames (5);

		Assert.True (StoreScene.BlockUnlockedAndSaved ());
		Assert.Single (Object.FindObjectsOfType (typeof (PurchaseCompletedUIRoot)));
		Assert.False (StoreScene.Shows<PurchaseErrorUIRoot> ());
		Assert.Null (GameObject.Find ("Purchase Wait(Clone)"));
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void RestoreUnlocksTheBlockOfAnItemBoughtAndNotYetConsumed ()
	{
		World.Reset ();
		GoogleIAB.TestSetPaid (true);
		// The purchase is made before the store scene exists, so only Restore can find it.
		GoogleIAB.purchaseProduct (StoreScene.ItemId, "earlier-payload");
		StoreScene store = StoreScene.Build ();

		store.Open ();
		store.View.RestoreWasPressed ();
		EngineHost.RunFrames (5);

		Assert.True (StoreScene.BlockUnlockedAndSaved ());
		Assert.True (StoreScene.Shows<PurchaseCompletedUIRoot> ());
		Assert.False (StoreScene.Shows<PurchaseErrorUIRoot> ());
		Assert.Empty (EngineHost.Exceptions);
	}

	[Fact]
	public void AReceiptTheServerRefusesGrantsNothing ()
	{
		World.Reset ();
		// The using block disposes the server at the end; the store is pointed at its base URL and
		// it shares the scene's secret.
		using (var server = new ReceiptServer (StoreScene.Secret, ReceiptServer.FreePort ()))
		{
			StoreScene store = StoreScene.Build (server.BaseUrl);
			GoogleIAB.TestSetPaid (true);

			store.OpenItem ().OnBuyButtonPressed ();
			Assert.True (StoreScene.RunUntilAnswered (() => !store.Store.PurchaseInProgress));
			EngineHost.RunFrames (5);

			// The server received exactly one receipt, and its answer granted nothing: no unlock,
			// no completed popup, and the wait popup is gone.
			Assert.Single (server.Received);
			Assert.False (StoreScene.BlockUnlockedAndSaved ());
			Assert.False (StoreScene.Shows<PurchaseCompletedUIRoot> ());
			Assert.Null (GameObject.Find ("Purchase Wait(Clone)"));
			Assert.Empty (EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AReceiptLeftUnknownIsKeptAndSentAgainAfterARestart ()
	{
		World.Reset ();
		int port = ReceiptServer.FreePort ();
		StoreScene store = BoughtWithoutAnswer (port);
		// The queued receipt's order ID is kept so the receipt can be recognised after the
		// restart.
		string orderId = store.Store.ReceiptHelper.DelayedValidationContexts[0].OrderId;

		// The queued receipt must survive World.Restart: the rebuilt store sends it, with the same
		// order ID, to a server now listening on the old port.
		World.Restart ();
		using (var server = new ReceiptServer (StoreScene.Secret, port))
		{
			store = StoreScene.Build (server.BaseUrl);

			Assert.True (StoreScene.RunUntilAnswered (() => store.Store.ReceiptHelper.DelayedValidationContexts.Count == 0));
			Assert.Contains (orderId, Assert.Single (server.Received));
			Assert.Empty (EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AReceiptLeftUnknownIsSentAgainWhenTheStoreNextInitialises ()
	{
		World.Reset ();
		int port = ReceiptServer.FreePort ();
		StoreScene store = BoughtWithoutAnswer (port);

		using (var server = new ReceiptServer (StoreScene.Secret, port))
		{
			// With no rebuild, the same store must send its queued receipt once a server listens
			// on the port, and empty its queue.
			Assert.True (StoreScene.RunUntilAnswered (() => store.Store.ReceiptHelper.DelayedValidationContexts.Count == 0));
			Assert.Single (server.Received);
			Assert.Empty (EngineHost.Exceptions);
		}
	}

	/// <summary>
	/// A paid purchase while the receipt server at the port does not answer: the receipt's
	/// validation is left unknown and the receipt is queued (saved 0.3 s later).
	/// </summary>
	private static StoreScene BoughtWithoutAnswer (int port)
	{
		StoreScene store = StoreScene.Build ("http://127.0.0.1:" + port);
		GoogleIAB.TestSetPaid (true);
		store.OpenItem ().OnBuyButtonPressed ();
		Assert.True (StoreScene.RunUntilAnswered (() => !store.Store.PurchaseInProgress));
		EngineHost.RunFrames (5);
		Assert.Single (store.Store.ReceiptHelper.DelayedValidationContexts);
		return store;
	}
}
