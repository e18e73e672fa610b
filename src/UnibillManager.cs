/*
 * Sets up in-app purchasing at startup and reacts to its outcomes. Handlers are hooked onto
 * Unibiller's events before billing is initialised. A purchase credits the save game by item id
 * and saves it, and every purchase outcome or a critical billing error clears
 * m_manager.m_startIAP.
 */
using UnityEngine;

public class UnibillManager : MyMonoBehaviour {

	// Use this for initialization
	void Start () {
	base.Start();
		// Without the inventory resource, the object is deactivated and returns before any handler
		// is attached or billing starts.
		if (null == Resources.Load("unibillInventory.json")) {
			Debug.LogError("You must define your purchasable inventory within the inventory editor!");
			gameObject.SetActive(false);
			return;
		}
		// Handlers are attached before Initialise so that events it raises reach them.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		
		Unibiller.Initialise();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void onBillerReady(UnibillState state) {
		Debug.Log("onBillerReady:" + state);
		if (UnibillState.CRITICAL_ERROR == state) {
			m_manager.m_startIAP = false;
		}
	}
	
	private void onTransactionsRestored(bool success) {
		Debug.Log("Transactions restored.");
	}
	
	private void onPurchased(PurchaseEvent e) {

		if(GoogleAnalytics.instance){
			GoogleAnalytics.instance.LogEvent("IAP", "Purchased", e.PurchasedItem.Id);
		}

		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		Debug.Log(string.Format("{0} has now been purchased {1} times.",
		                        e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));


		// The star check comes first, so an id containing both words grants only 500000 Stars. An
		// id matching neither grants nothing but is still saved.
		if(e.PurchasedItem.Id.Contains("star")){
			g_Savegame.m_playerSG.Stars += 500000;
		}else if(e.PurchasedItem.Id.Contains("ball")){
			g_Savegame.m_playerSG.Balls += 50;	
			m_manager.m_itemPurchased = true;
		}

		g_RankingsData.SaveGame();

		m_manager.m_startIAP = false;
	}
	
	private void onCancelled(PurchasableItem item) {

		if(GoogleAnalytics.instance){
			GoogleAnalytics.instance.LogEvent("IAP", "Cancelled", item.Id);
		}

		Debug.Log("Purchase cancelled: " + item.Id);
		m_manager.m_startIAP = false;
	}
	
	private void onFailed(PurchasableItem item) {

		if(GoogleAnalytics.instance){
			GoogleAnalytics.instance.LogEvent("IAP", "Failed", item.Id);
		}

		Debug.Log("Purchase failed: " + item.Id);
		m_manager.m_startIAP = false;
	}

}
