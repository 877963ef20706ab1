// A plain stand-in for the app store's billing: it charges nobody. Every purchase answers unpaid;
// only a test's own call may set paid.
using UnityEngine;

public static class Store
{
    public static bool paid;

    public static bool Buy(string product)
    {
        Debug.Log("Store: " + product + (paid ? " paid" : " unpaid"));
        return paid;
    }
}
