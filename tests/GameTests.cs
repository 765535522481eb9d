/*
 * Shared setup for all the game tests, followed by tests of the game's components running in a
 * simulated scene driven frame by frame through Host. SceneTest resets the scene, the held keys,
 * the random seed and the static Score counters before each test. The tests then build objects
 * from prefabs, advance frames of set lengths, send mouse messages, and check layout, movement,
 * counters and destruction. The whole assembly runs its tests one at a time because they share
 * this static state.
 */
using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene; the tests share the engine's static state.
public abstract class SceneTest
{
    /// <summary>
    /// Resets every piece of global state the tests rely on. The fixed seed makes random ad sizes
    /// and sprites repeat between runs.
    /// </summary>
    protected SceneTest()
    {
        Host.LoadEmptyScene();
        Input.keysHeld.Clear();
        UnityEngine.Random.InitState(1);
        Score.adsSpawned = Score.adsWatchedSuccessfully = Score.adsHackedByViruses = Score.antivirusUpdates = 0;
    }

    /// <summary>
    /// The object is named after its tag, so every object built with the default is called
    /// "Untagged".
    /// </summary>
    protected static Transform At(float x, float y, string tag = "Untagged")
    {
        var go = new GameObject(tag) { tag = tag };
        go.transform.position = new Vector3(x, y, 0);
        return go.transform;
    }

    // One tick of a graph per frame.
    protected static Status Run(ActionTask task, Component agent, Blackboard board = null, int ticks = 1)
    {
        // Zero ticks returns Failure without executing. A null board gives a fresh blackboard on
        // every tick, so ticks cannot share values through it.
        var status = Status.Failure;
        for (var i = 0; i < ticks; i++)
        {
            Host.Frame(0.1f);
            status = task.Execute(agent, board ?? new Blackboard());
        }

        return status;
    }
}

public class GameTests : SceneTest
{
    [Fact]
    public void AdIsLaidOutOnStartThenRunsOutAndReleasesAVirus()
    {
        Prefabs.Spawner();
        // Only this first ad gets a one-second lifetime. The second ad is there to check draw
        // order and the All list.
        var ad = Prefabs.Ad(new Vector2(1, 2));
        ad.lifetimeRange = new Vector2(1, 1);
        var newer = Prefabs.Ad(new Vector2(9, 9));
        Host.Frame(0.1f);

        var size = ad.GetComponent<SpriteRenderer>().size;
        Assert.InRange(size.x, 3, 6);
        Assert.InRange(size.y, 2, 5);
        Assert.Equal(new Vector3(size.x, size.y, 10), ad.GetComponent<BoxCollider>().size);
        // The inner sprite is inset 0.2 on each side, the close button sits at the ad's top-right
        // corner less (0.5, 0.5), and the collider is 10 deep.
        Assert.Equal(size - new Vector2(0.4f, 0.4f), ad.actualAdSprite.size);
        Assert.Contains(ad.actualAdSprite.sprite, ad.adSprites);
        Assert.Equal(new Vector2(0.5f, 1.5f) + size / 2, (Vector2)ad.closeButton.transform.position);
        Assert.NotNull(ad.closeButton.GetComponent<CloseButton>());
        Assert.Equal(new Vector3(size.x, 1, size.y), ad.zeroParticles.shape.scale);
        Assert.Equal(new Vector2(1, 2), (Vector2)ad.oneParticles.transform.position);
        // Inside an ad the parts are drawn above its base, and the newer ad sits above all of
        // them.
        Assert.Equal(new[] { 1, 2, 2, 3 }, new[] { ad.actualAdSprite.sortingOrder, ad.progressBar.sortingOrder, ad.closeButton.sortingOrder, newer.order }.Select(o => o - ad.order));
        Assert.Equal(2, Score.adsSpawned);
        Assert.Equal(new[] { ad, newer }, Ad.All);

        // After 0.1 + 0.4 = 0.5 s of the one-second lifetime, the progress bar is half the inner
        // width.
        Host.Frame(0.4f);
        Assert.Equal(0.5f * (size.x - 0.4f), ad.progressBar.size.x, 4);
        Assert.Equal(1f, ad.zeroParticles.emission.rateOverTime, 4);
        Assert.True(ad.transform.position.z > 0);

        // At 1.0 s the lifetime runs out. The ad counts as watched, is destroyed and removed from
        // All, and a virus appears at the ad's position.
        Host.Frame(0.5f);
        Assert.Equal(1, Score.adsWatchedSuccessfully);
        Assert.False(ad);
        Assert.Equal(new[] { newer }, Ad.All);
        Assert.Equal(new Vector3(1, 2, 0), Object.FindObjectsOfType<Virus>().Single().transform.position);
    }

    [Fact]
    public void DraggedAdFollowsTheMouseKeepingTheGrabOffset()
    {
        Prefabs.Camera();
        var ad = Prefabs.Ad(new Vector2(2, 2));
        Host.Frame(0.1f);
        // The press at (3, 2.5) on the ad at (2, 2) sets a grab offset of (1, 0.5). The mouse at
        // (6, 0.5) therefore places the ad at (5, 0).
        Input.mousePosition = new Vector3(3, 2.5f, 0);
        ad.gameObject.SendMessage("OnMouseDown");
        Input.mousePosition = new Vector3(6, 0.5f, 0);
        Host.Frame(0.1f);
        Assert.Equal(new Vector3(5, 0, 0), ad.transform.position);

        // Once the button is released, mouse movement no longer moves the ad.
        ad.gameObject.SendMessage("OnMouseUp");
        Input.mousePosition = new Vector3(9, 9, 0);
        Host.Frame(0.1f);
        Assert.Equal(5, ad.transform.position.x);
    }

    [Fact]
    public void ClickOnTheCloseButtonClosesThatAd()
    {
        Prefabs.Spawner();
        var ad = Prefabs.Ad(new Vector2(4, 1));
        Host.Frame(0.1f);
        // Closing destroys the ad and its button and does not count as watched. It still releases
        // a virus at the ad's position.
        ad.closeButton.gameObject.SendMessage("OnMouseDown");
        Host.Frame(0.1f);

        Assert.False(ad);
        Assert.False(ad.closeButton);
        Assert.Empty(Ad.All);
        Assert.Equal(0, Score.adsWatchedSuccessfully);
        Assert.Equal(new Vector3(4, 1, 0), Object.FindObjectsOfType<Virus>().Single().transform.position);
    }

    [Fact]
    public void HackedAdIsCountedOnce()
    {
        var ad = Prefabs.Ad(Vector2.zero);
        Host.Frame(0.1f);
        // Calling StartHack twice still counts one hack.
        ad.StartHack();
        ad.StartHack();
        Host.Frame(0.1f);

        Assert.Equal(1, Score.adsHackedByViruses);
        Assert.Equal(ad.beingHackedColour, ad.GetComponent<SpriteRenderer>().color);
        Assert.Equal(ad.spawnRateWhenBeingHacked, ad.oneParticles.emission.rateOverTime);
    }

    [Fact]
    public void PathDrawerDrawsTheFirstMaxDistanceOfThePath()
    {
        var go = new GameObject();
        go.AddComponent<PathDrawer>();
        var agent = go.GetComponent<NavMeshAgent>();
        // Speed 0 keeps the agent at the first corner. The expected lines cover 2 units along the
        // first leg and stop halfway up the second, 3 units in all.
        agent.speed = 0;
        agent.path = new NavMeshPath { corners = new[] { Vector3.zero, new Vector3(2, 0, 0), new Vector3(2, 2, 0) } };
        Host.Frame(0.1f);

        Assert.Equal(new[] { (Vector3.zero, new Vector3(2, 0, 0)), (new Vector3(2, 0, 0), new Vector3(2, 1, 0)) }, Debug.lines);
    }

    [Fact]
    public void BlueScreenShowsTheCounters()
    {
        var bsod = Prefabs.Bsod();
        Score.adsSpawned = 3;
        Score.adsWatchedSuccessfully = 2;
        Score.adsHackedByViruses = 1;
        Score.antivirusUpdates = 4;
        Assert.False(bsod.screen.activeSelf);
        BSOD.Activate();

        Assert.True(bsod.screen.activeSelf);
        Assert.Equal("Ads spawned: 3\nAds watched: 2\nAds hacked by viruses: 1\nAntivirus updates: 4", bsod.counters.text);
    }

    [Fact]
    public void FlyingVirusHasItsAgentOffUntilItLands()
    {
        var virus = new GameObject().AddComponent<Virus>();
        var agent = virus.GetComponent<NavMeshAgent>();
        agent.SetDestination(new Vector3(10, 0, 0));
        // While flying, the agent is off and a full second frame does not move the virus toward
        // its destination.
        virus.SendFlying(true);
        Host.Frame(1);
        Assert.Equal(Virus.State.Flying, virus.CurrentState);
        Assert.False(agent.enabled);
        Assert.Equal(Vector3.zero, virus.transform.position);

        // After landing, the agent turns back on and the next one-second frame moves the virus 3.5
        // units toward (10, 0, 0).
        virus.SendFlying(false);
        Host.Frame(1);
        Assert.True(agent.enabled);
        Assert.Equal(new Vector3(3.5f, 0, 0), virus.transform.position);
    }
}
