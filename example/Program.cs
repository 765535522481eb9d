// The host's part: builds a small scene from the game's classes, runs frames on the engine's
// stand-in, runs the tasks as the behaviour trees would and prints what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using NodeCanvas.Tasks.Conditions;
using UnityEngine;

// One simulated frame in seconds, passed to Host.Frame; with the 3000-frame cap below, a run ends
// by 60 s.
const float Step = 0.02f;
// Ads go on this layer, so the mask 1 << 8 = 256 matches their boxes but not the close buttons on
// layer 5 or the viruses on layer 0.
const int AdLayer = 8;
// A fixed seed makes every Random draw, and so the printed run, repeat from run to run.
UnityEngine.Random.InitState(7);
Prefabs.Camera();
var powerButton = new GameObject("Power Button").transform;
powerButton.position = new Vector3(14, 0, 0);
var firstAd = Prefabs.Ad(new Vector2(0, 0), AdLayer);
var secondAd = Prefabs.Ad(new Vector2(7, 5), AdLayer);
// Made before any ad closes, because VirusSpawner.OnAdClosing uses the instance its Awake stores
// when the component is added.
Prefabs.Spawner();
var bsod = Prefabs.Bsod();
var cursor = new GameObject("Antivirus Cursor").transform;
cursor.position = new Vector3(-4, -6, 0);
var cursorParticles = new GameObject("Cursor Particles").AddComponent<ParticleSystem>();

// Shared by the cursor's tasks: search writes "virus", and travel and attack read it, because
// parameters bind to blackboard variables by name.
var cursorBoard = new Blackboard();
var search = new SearchCT { searchFor = SearchCT.SearchType.ObjectWithTag, targetTag = "Virus", searchDistance = 30f,
    foundObject = new() { name = "virus" }, targetDistance = new() { name = "virusDistance" } };
var travel = new CursorTravelAT { ad = new() { name = "virus" } };
var attack = new AttackVirusAT { virus = new() { name = "virus" }, particles = cursorParticles };
var update = new UpdateAT();
// Stops search from rechecking, and so from changing "virus", while the cursor travels.
var travelling = false;
var brains = new Dictionary<Virus, VirusBrain>();
var ads = new List<Ad>();
var hacked = 0;

for (var frame = 1; frame <= 3000 && !bsod.screen.activeSelf; frame++)
{
    // For example, frame 25 gives 25 * 0.02 = 0.50, padded to " 0.50s".
    var time = $"{frame * Step,5:F2}s";
    if (frame == 25)
    {
        // The camera's ScreenToWorldPoint returns its input, so a world position serves as the
        // mouse position.
        Input.mousePosition = firstAd.closeButton.transform.position;
        Console.WriteLine($"{time} player clicks the close button of the ad at {firstAd.Position}");
        // The press and then the release go to each component of the close button's object that
        // has a parameterless method of that name.
        firstAd.closeButton.gameObject.SendMessage("OnMouseDown");
        firstAd.closeButton.gameObject.SendMessage("OnMouseUp");
    }

    if (frame == 50)
    {
        Input.mousePosition = secondAd.Position;
        secondAd.gameObject.SendMessage("OnMouseDown");
    }

    // Frames 51 to 100 each lower the mouse by 0.1, 5 units in all, before the release.
    if (frame > 50 && frame <= 100) Input.mousePosition += new Vector3(0, -0.1f, 0);
    if (frame == 100)
    {
        secondAd.gameObject.SendMessage("OnMouseUp");
        Console.WriteLine($"{time} player has dragged the second ad to {secondAd.Position}");
    }

    Host.Frame(Step);

    // Except compares by reference; an ad that appears and leaves within one frame is never
    // reported.
    foreach (var ad in Ad.All.Except(ads)) Console.WriteLine($"{time} ad spawned at {ad.Position}, {ad.Rect.size}, order {ad.order}");
    foreach (var ad in ads.Except(Ad.All)) Console.WriteLine($"{time} ad closed; watched to the end so far: {Score.adsWatchedSuccessfully}");
    ads = Ad.All.ToList();
    // Only live objects are found, so each virus gets a brain in the pass in which it appears.
    foreach (var virus in UnityEngine.Object.FindObjectsOfType<Virus>().Where(v => !brains.ContainsKey(v)))
    {
        brains[virus] = new VirusBrain(powerButton, AdLayer);
        Console.WriteLine($"{time} virus released at {virus.transform.position}");
    }

    // Brains of destroyed viruses stay in the dictionary; their Tick returns at once.
    foreach (var (virus, brain) in brains) brain.Tick(virus, time);
    // The assignment inside the message updates hacked, so each change is printed once.
    if (Score.adsHackedByViruses != hacked) Console.WriteLine($"{time} ad hacked by a virus; hacked so far: {hacked = Score.adsHackedByViruses}");

    if (update.Execute(cursor, cursorBoard) == Status.Success) Console.WriteLine($"{time} antivirus update {Score.antivirusUpdates}");
    // Search runs only while the cursor is idle; travel then executes each frame until it returns
    // Success, and attack runs once at that point.
    if (!travelling && search.Check(cursor, cursorBoard)) travelling = true;
    if (travelling && travel.Execute(cursor, cursorBoard) == Status.Success)
    {
        travelling = false;
        attack.Execute(cursor, cursorBoard);
        Console.WriteLine($"{time} cursor attacks the virus at {cursor.position}; particles playing: {cursorParticles.isPlaying}");
    }
}

Console.WriteLine(bsod.screen.activeSelf ? "BLUE SCREEN\n" + bsod.counters.text : "No virus got through.");

// The virus's behaviour tree: hack the ad it is in or the ad in its way, head for the power
// button, shut the computer down there; when stunned, land after a while.
class VirusBrain
{
    private readonly Blackboard board = new();
    private readonly InsideAdCT inside = new() { insideAd = new() { name = "insideAd" }, ad = new() { name = "ad" } };
    private readonly DetectBlockingAdAT detect;
    private readonly StartHackAT hackInside = new() { ad = new() { name = "ad" } };
    private readonly StartHackAT hackBlocking = new() { ad = new() { name = "blockingAd" } };
    private readonly GoToAT goTo = new() { target = new() { name = "powerButton" } };
    private readonly HasPathCT hasPath = new();
    private readonly DistanceCT atButton = new() { a = new() { name = "position" }, b = new() { name = "powerButton" }, distance = 0.5f };
    private readonly ShutdownAT shutdown = new();
    private readonly IsStunnedCT stunned = new();
    private readonly SetVirusStateAT land = new() { state = Virus.State.Walking };
    /// <summary>
    /// Stunned seconds summed from Time.deltaTime; at 0.02 s per tick, the 0.6 s wait lasts about
    /// 30 ticks.
    /// </summary>
    private float stunnedFor;
    private bool pathShown;

    public VirusBrain(Transform powerButton, int adLayer)
    {
        board["powerButton"] = powerButton.position;
        detect = new() { powerButton = powerButton, adMask = 1 << adLayer, blockingAd = new() { name = "blockingAd" }, insideAd = new() { name = "insideAd" } };
    }

    public void Tick(Virus virus, string time)
    {
        if (!virus) return;
        if (stunned.Check(virus, board))
        {
            // Adds this frame's time and ends the tick until 0.6 s have gathered; then the counter
            // resets, land runs and the same tick goes on.
            if ((stunnedFor += Time.deltaTime) < 0.6f) return;
            stunnedFor = 0;
            land.Execute(virus, board);
            Console.WriteLine($"{time} virus lands at {virus.transform.position}");
        }

        // Debug.lines holds only this frame's segments from any caller, so the first brain to tick
        // while any exist prints them, once per brain.
        if (!pathShown && Debug.lines.Count > 0)
        {
            pathShown = true;
            Console.WriteLine($"{time} virus path drawn: {string.Join(" ", Debug.lines.Select(l => $"{l.start}->{l.end}"))}");
        }

        // Written before the checks so that atButton measures the current position against
        // "powerButton".
        board["position"] = virus.transform.position;
        var isInside = inside.Check(virus, board);
        // Hacks the ad the virus is in when inside held; otherwise it hacks the one detect stored
        // as "blockingAd".
        if (detect.Execute(virus, board) == Status.Success) (isInside ? hackInside : hackBlocking).Execute(virus, board);
        if (goTo.Execute(virus, board) == Status.Success) Console.WriteLine($"{time} virus heads for the power button");
        if (hasPath.Check(virus, board) && atButton.Check(virus, board)) shutdown.Execute(virus, board);
    }
}

// What the game's prefabs hold, built from its classes.
public static class Prefabs
{
    public static void Camera() => new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

    public static Ad Ad(Vector2 position, int layer = 0)
    {
        var go = new GameObject("Ad") { layer = layer };
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        // Any Awake of Ad runs here, before the fields below are set; Start, on the first frame,
        // sees them.
        var ad = go.AddComponent<Ad>();
        ad.closeButton = Child<SpriteRenderer>(go, "Close Button");
        ad.closeButton.gameObject.AddComponent<BoxCollider>();
        ad.closeButton.gameObject.layer = 5;
        ad.actualAdSprite = Child<SpriteRenderer>(go, "Ad Sprite");
        ad.progressBar = Child<SpriteRenderer>(go, "Progress Bar");
        ad.zeroParticles = Child<ParticleSystem>(go, "Zero Particles");
        ad.oneParticles = Child<ParticleSystem>(go, "One Particles");
        ad.adSprites = new[] { new Sprite(), new Sprite() };
        return ad;
    }

    public static VirusSpawner Spawner()
    {
        // Kept out of the scene, so its components get no Awake until Instantiate copies them into
        // the scene.
        var prefab = Host.Prefab("Virus");
        prefab.tag = "Virus";
        // Virus requires a NavMeshAgent, so AddComponent adds one first.
        prefab.AddComponent<Virus>();
        prefab.AddComponent<PathDrawer>();
        prefab.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        var spawner = new GameObject("Virus Spawner").AddComponent<VirusSpawner>();
        spawner.virusPrefab = prefab;
        return spawner;
    }

    public static BSOD Bsod()
    {
        var bsod = new GameObject("BSOD").AddComponent<BSOD>();
        // The text's own object serves as the screen; it stays hidden until Activate.
        bsod.counters = Child<TextMesh>(bsod.gameObject, "Screen");
        bsod.screen = bsod.counters.gameObject;
        bsod.screen.SetActive(false);
        return bsod;
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child.AddComponent<T>();
    }
}
