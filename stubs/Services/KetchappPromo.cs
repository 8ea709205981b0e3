// Stand-in for the publisher's promo SDK (KetchappPromo): a plain stand-in, not rebuilt; it
// logs what it is asked. There is no consent screen, so no analytics consent is given.
using UnityEngine;

public static class KetchappPromo
{
    public static bool IsKetchappGdprOptin()
    {
        Debug.Log("Promo: analytics consent asked, not given");
        return false;
    }

    public static void ShowKetchappSquare(float x, float y) => Debug.Log($"Promo: square shown at ({x}, {y})");

    public static void RemoveKetchappSquare() => Debug.Log("Promo: square removed");

    public static void FetchKetchappSquare() => Debug.Log("Promo: square fetched");
}
