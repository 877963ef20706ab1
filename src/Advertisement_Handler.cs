/*
 * Shows an advert unless the removeAdverts preference has been set to 1.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Advertisement_Handler : MonoBehaviour
{
    public void ShowAdvert()
    {
        if (PlayerPrefs.GetInt("removeAdverts") != 1) {
            Advertisement.Show();
        }
    }
}
