// Stand-in for the in-app purchase helper (not available here): nothing is ever bought in a run;
// only the tests' own call can set a purchase.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

/// <summary>
/// Answers whether the player bought ad removal or all items.
/// </summary>
public static class Purchaser
{
    internal static bool removeAds, unlockAllItem;

    public static bool isRemoveAds()
    {
        return removeAds;
    }

    public static bool isUnlockAllItem()
    {
        return unlockAllItem;
    }
}
