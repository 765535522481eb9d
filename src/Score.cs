/// <summary>
/// Four global counters, all starting at zero, which the BSOD screen prints.
/// </summary>
public static class Score
{
    public static int adsSpawned;
    public static int adsWatchedSuccessfully;
    public static int adsHackedByViruses;
    public static int antivirusUpdates;
}
