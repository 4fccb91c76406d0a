using UnityEngine;

public class AdbuddizLoader {

    /// <summary>
    /// Shows an interstitial ad, unless the removal of ads was bought.
    /// </summary>
    public static void ProposeAdDisplay()
    {
        if (PlayerPrefs.GetInt("BoughtRemoveAds", 0) == 0)
        {
            AdBuddizBinding.ShowAd();
        }
    }
}
