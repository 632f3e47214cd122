/*
 * Keeps the coin balance and store unlocks in PlayerPrefs and mirrors them into the menu UI
 * through Menus_Script_Handler.msh. Coin purchases go through buyProduct, which checks
 * costOfProduct against the balance, deducts the cost through setTotalCoins and records an
 * unlockedPlane_ key. Real-money purchases go to the SDK through handlerIAPItem, and its success
 * callback sets the RemoveAds, unlockLevel and AllPlanesUnlocked flags. Start reads those flags to
 * choose which store buttons to show. A finished rewarded ad adds 50 coins.
 */
using UnityEngine;

public class MyStoreHandler : MonoBehaviour {

	int totalCoins;
	public GameObject RemoveAdsButton;
	public GameObject unlockAllButton, unlockAllPlanesButton;
	public int[] totalRewardsPerLevel;
	public int[] costOfProduct;
	private void Awake()
	{
		// Keeps the first instance as myStoreInstance so other code and the ad callback reach one
		// store; a later copy destroys its own GameObject.
		if (myStoreInstance == null) 
		{
			myStoreInstance = this;
		}else if (myStoreInstance!=this) 
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
		RemoveAdsButton.SetActive (PlayerPrefs.GetInt ("RemoveAds") == 1 ? false : true);
		// unlockLevel defaults to 1, and the button stays visible until it reaches 10, the value
		// PurchaseSuccessful writes for id "1".
		unlockAllButton.SetActive (PlayerPrefs.GetInt ("unlockLevel", 1) < 10 ? true : false);
		unlockAllPlanesButton.SetActive (PlayerPrefs.GetInt ("AllPlanesUnlocked", 0) == 1 ? false : true);
	}

	public static MyStoreHandler myStoreInstance;
	public int getTotalCoins()
	{
		// Reads PlayerPrefs on every call, so the totalCoins field only mirrors the last value
		// passed to setTotalCoins.
		return PlayerPrefs.GetInt ("totalCoins_Earned");
	}

	public void setTotalCoins(int coins)
	{
		totalCoins = coins;
		PlayerPrefs.SetInt ("totalCoins_Earned", totalCoins);
		Menus_Script_Handler.msh.totalCoinsEarned_text.text = totalCoins.ToString ();
	}


	public int assignCoinsPerLevel(int levelNumber)
	{
		return totalRewardsPerLevel [levelNumber];
	}

	bool returnCheckTotalCoinsForProduct(int productNumber)
	{
		return getTotalCoins () >= costOfProduct [productNumber];
	}

	public void unlockallplanes(){
		int cost = 0;
		// Sums every entry, so costs {100, 200, 300, 400} require at least 1000 coins before
		// products 0 to 3 are bought one by one.
		for (int i = 0; i < costOfProduct.Length; i++) {
			cost = cost + costOfProduct [i];
		}
		if (getTotalCoins () >= cost) {
			for (int i = 0; i < 4; i++) {
				buyProduct (i);
			}
		} else {
			Menus_Script_Handler.msh.notEnoughCoins.SetActive (true);
		}
	}

	public bool buyProduct(int productNumber)
	{
		if (returnCheckTotalCoinsForProduct (productNumber)) {
			// Example: 500 coins and costOfProduct[2] = 300 leave 200 coins, hide the first child
			// of planeLocked[2] and store unlockedPlane_3 = "yes", the key being one above the
			// index.
			setTotalCoins (getTotalCoins () - costOfProduct [productNumber]);
			Menus_Script_Handler.msh.planeLocked [productNumber].transform.GetChild (0).gameObject.SetActive (false);
			PlayerPrefs.SetString ("unlockedPlane_" + (productNumber + 1), "yes");
			return true;
		} else {
			Menus_Script_Handler.msh.notEnoughCoins.SetActive (true);
			return false;
		}
	}

	public int returnCostOfProduct(int productNumber)
	{
		return costOfProduct [productNumber];
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public void showRewardedAd()
	{
		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}
        Menus_Script_Handler.msh.isCoins = true;
        CaldalinSDK.Instance.ShowRewardedAd(rewardedAdCompleted2);
    }

    private void rewardedAdCompleted2()
    {
    	if (Menus_Script_Handler.msh.isCoins) {
    		myStoreInstance.setTotalCoins (myStoreInstance.getTotalCoins () + 50);
    		Menus_Script_Handler.msh.planeSelection_Coins.text = myStoreInstance.getTotalCoins().ToString();
    		Menus_Script_Handler.msh.totalCoinsEarned_text.text = myStoreInstance.getTotalCoins().ToString();
    	}
    }

    public void handlerIAPItem(int id)
    {
        CaldalinSDK.Instance.BuyProduct(id.ToString(), PurchaseSuccessful, PurchaseFailed);
    }

    /// <summary>
    /// Grants what the store's three buttons sell, in their order: "0" removes ads, "1" opens every
    /// level, "2" unlocks every plane.
    /// </summary>
    public void PurchaseSuccessful(string Id)
    {
        if (Id.Equals("0"))
        {
            PlayerPrefs.SetInt("RemoveAds", 1);
            RemoveAdsButton.SetActive(false);
        }
        else if (Id.Equals("1"))
        {
            PlayerPrefs.SetInt("unlockLevel", 10);
            unlockAllButton.SetActive(false);
            Menus_Script_Handler.msh.levelCheck();
        }
        else if (Id.Equals("2"))
        {
            // Writes unlockedPlane_1 to unlockedPlane_4, the same keys buyProduct uses for
            // products 0 to 3.
            for (int i = 1; i < 5; i++)
                buyTheProduct(i);
            PlayerPrefs.SetInt("AllPlanesUnlocked", 1);
            unlockAllPlanesButton.SetActive(false);
        }
    }

    void buyTheProduct(int planeNumber)
    {
        PlayerPrefs.SetString("unlockedPlane_" + planeNumber, "yes");
    }

    public void RestoreButtonClick()
    {
    }

    public void PurchaseFailed(string Id)
    {
    }
}
