/*
 * Puts a copy of the virus prefab at a closing ad's position, using the instance that Awake
 * records.
 */
using UnityEngine;

public class VirusSpawner : MonoBehaviour
{
    public GameObject virusPrefab;

    private static VirusSpawner instance;

    private void Awake()
    {
        instance = this;
    }

    public static void OnAdClosing(Ad ad)
    {
        Instantiate(instance.virusPrefab).transform.position = ad.Position;
    }
}
