/*
 * Shows the end screen. Awake records the instance, and the static Activate needs that Awake to
 * have run. Activate turns the screen on and writes the four Score counters into its text.
 */
using UnityEngine;

public class BSOD : MonoBehaviour
{
    public GameObject screen;
    public TextMesh counters;

    private static BSOD instance;

    private void Awake()
    {
        instance = this;
    }

    public static void Activate()
    {
        instance.screen.SetActive(true);
        instance.counters.text = $"Ads spawned: {Score.adsSpawned}\n" +
                                 $"Ads watched: {Score.adsWatchedSuccessfully}\n" +
                                 $"Ads hacked by viruses: {Score.adsHackedByViruses}\n" +
                                 $"Antivirus updates: {Score.antivirusUpdates}";
    }
}
