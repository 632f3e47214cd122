// Stand-in for the Caldalin ad and billing service. An ad prints its placement; a rewarded ad plays
// to its end and calls back; a purchase answers unpaid unless a test's own call sets paid.
using System;

public class CaldalinSDK
{
    public static CaldalinSDK Instance = new CaldalinSDK();
    public bool paid;

    public void UnityAd(string placement)
    {
        Console.WriteLine("Ad " + placement);
    }

    public void ShowRewardedAd(Action completed)
    {
        Console.WriteLine("Rewarded ad played");
        completed();
    }

    public void BuyProduct(string id, Action<string> successful, Action<string> failed)
    {
        Console.WriteLine("Purchase " + id + (paid ? " paid" : " unpaid"));
        if (paid)
            successful(id);
        else
            failed(id);
    }
}
