// A plain stand-in for the Unity Ads service: it plays nothing, and logs and counts each advert.
namespace UnityEngine.Advertisements;

public static class Advertisement
{
    public static int shown;

    public static void Show()
    {
        shown++;
        Debug.Log("Advert " + shown + " shown");
    }
}
