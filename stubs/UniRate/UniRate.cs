// Stand-in for UniRate (global namespace), the app-rating prompt: a service that never calls out.
using System;

public class UniRate
{
    private static readonly UniRate instance = new UniRate();

    public static UniRate Instance
    {
        get { return instance; }
    }

    public void RateIfNetworkAvailable()
    {
        Console.WriteLine("UniRate: rating prompt (stand-in, no store)");
    }
}
