/*
 * Buys store products and applies them to PlayerPrefs only when the store reports payment; the
 * prefs are saved either way.
 */
using UnityEngine;

public class Purchasing : MonoBehaviour
{
    public void Buy2ExtraLives()
    {
        if (Store.Buy("2 extra lives")) {
            PlayerPrefs.SetInt("playerLives", PlayerPrefs.GetInt("playerLives") + 2);
        }
        PlayerPrefs.Save();
    }

    public void BuyRemoveAds()
    {
        if (Store.Buy("remove ads")) {
            PlayerPrefs.SetInt("removeAdverts", 1);
        }
        PlayerPrefs.Save();
    }
}
