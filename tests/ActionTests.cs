/*
 * Tests the behaviour-tree action tasks by running each one through SceneTest.Run, which advances
 * one 0.1 s frame before every Execute, and then checking the returned Status, the agent's
 * transform or NavMeshAgent, and the blackboard. Timed tasks are checked tick by tick, so their
 * durations are read as counts of 0.1 s frames. Instant tasks are checked for their side effects
 * on the scene, the Score counters and their Summary text.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using NodeCanvas.Tasks.Conditions;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ActionTests : SceneTest
{
    /// <summary>
    /// Builds a cursor travel task with zero randomization and equal min and max in every range, so
    /// each phase has a fixed length: telegraph 0.2 s, travel 0.2 s, wait 0.1 s. With 0.1 s frames
    /// that is 2, 2 and 1 ticks.
    /// </summary>
    private static CursorTravelAT Travel() => new()
    {
        ad = new() { name = "ad" }, telegraphDistanceFac = new Vector2(0.25f, 0.25f), telegraphTime = new Vector2(0.2f, 0.2f),
        travelTime = new Vector2(0.2f, 0.2f), waitTime = new Vector2(0.1f, 0.1f), targetRandomization = 0f, overUndershootRandomization = 0f,
    };

    [Fact]
    public void CursorTravelTelegraphsTravelsAndWaitsAtTheAdOrTheOrigin()
    {
        // The cursor starts at the origin and the ad four units to the right. After the 2-tick
        // telegraph it has moved 0.25 × 4 = 1 unit toward the ad. After 2 more ticks of travel it
        // is on the ad, and one tick of waiting finishes the task.
        var cursor = At(0, 0);
        var board = new Blackboard { ["ad"] = At(4, 0) };
        var travel = Travel();
        Assert.Equal(Status.Running, Run(travel, cursor, board, 2));
        Assert.Equal(new Vector3(1, 0, 0), cursor.position);
        Assert.Equal(Status.Running, Run(travel, cursor, board, 2));
        Assert.Equal(new Vector3(4, 0, 0), cursor.position);
        Assert.Equal(Status.Success, Run(travel, cursor, board));

        // With no board the ad variable is unset, so the cursor goes back to the origin from (4,
        // 0). All three phases together take 0.2 + 0.2 + 0.1 = 0.5 s, which is five ticks.
        Assert.Equal(Status.Success, Run(Travel(), cursor, null, 5));
        Assert.Equal(Vector3.zero, cursor.position);
    }

    [Fact]
    public void DetectBlockingAdFindsTheAdInTheWay()
    {
        var virus = At(0, 0);
        // The ad sits halfway between the virus at x = 0 and the power button at x = 10. The extra
        // frame lets the ad set itself up before detection runs.
        var ad = Prefabs.Ad(new Vector2(5, 0));
        Host.Frame(0.1f);
        var board = new Blackboard { ["insideAd"] = false };
        var detect = new DetectBlockingAdAT { powerButton = At(10, 0), blockingAd = new() { name = "blockingAd" }, insideAd = new() { name = "insideAd" } };
        Assert.Equal(Status.Success, detect.Execute(virus, board));
        Assert.Equal(ad.transform, board["blockingAd"]);

        // Moving the ad 20 units up takes it off the line from the virus to the button, so
        // detection now fails.
        ad.transform.position = new Vector3(5, 20, 0);
        Assert.Equal(Status.Failure, detect.Execute(virus, board));

        // When the blackboard says the virus is already inside an ad, detection succeeds again and
        // writes that ad, even though it is off the line.
        board["insideAd"] = true;
        Assert.Equal(Status.Success, detect.Execute(virus, board));
        Assert.Equal(ad.transform, board["blockingAd"]);
    }

    [Fact]
    public void GoToSucceedsOnlyForANewTarget()
    {
        var agent = new GameObject().AddComponent<NavMeshAgent>();
        var board = new Blackboard { ["target"] = new Vector3(5, 0, 0) };
        var goTo = new GoToAT { target = new() { name = "target" } };
        Assert.Equal(Status.Success, Run(goTo, agent, board));
        Assert.Equal(new Vector3(5, 0, 0), agent.destination);
        // Setting the same target again fails. So does a target only 0.2 units away, which counts
        // as no new target.
        Assert.Equal(Status.Failure, Run(goTo, agent, board));
        board["target"] = new Vector3(5.2f, 0, 0);
        Assert.Equal(Status.Failure, Run(goTo, agent, board));

        // The assert expects the destination to stay at 5.2, not 9. A disabled agent still reports
        // success but does not take the new target.
        agent.enabled = false;
        board["target"] = new Vector3(9, 0, 0);
        Assert.Equal(Status.Success, Run(goTo, agent, board));
        Assert.Equal(new Vector3(5.2f, 0, 0), agent.destination);
    }

    [Fact]
    public void UpdateCountsOnlyAfterTheUpdateTimeHasPassed()
    {
        var update = new UpdateAT { updateTime = 0.2f };
        // After two 0.1 s ticks the 0.2 s update time has not yet counted as passed. The third
        // tick completes the update and adds one to the shared counter.
        Assert.Equal(Status.Running, Run(update, At(0, 0), null, 2));
        Assert.Equal(0, Score.antivirusUpdates);
        Assert.Equal(Status.Success, Run(update, At(0, 0)));
        Assert.Equal(1, Score.antivirusUpdates);
    }

    [Fact]
    public void UpdateValueChangesByRateTimesDeltaTimeAndClamps()
    {
        var board = new Blackboard { ["health"] = 0.5f };
        var change = new UpdateValueAT { value = new() { name = "health" }, increaseOrDecreasePerSecond = 3f, clamp = true };
        Assert.Equal("health (0-1) += 3 per second", change.Summary);
        // One 0.1 s tick at +3 per second raises 0.5 to 0.8. The next tick would give 1.1, so
        // clamping holds it at 1.
        Assert.Equal(Status.Success, Run(change, At(0, 0), board));
        Assert.Equal(0.8f, (float)board["health"], 4);
        Run(change, At(0, 0), board);
        Assert.Equal(1f, board["health"]);

        // The summary shows the sign of the rate as += or -=, drops the (0-1) range when clamping
        // is off, and says "unchanged" for a zero rate.
        change.clamp = false;
        change.increaseOrDecreasePerSecond = -2f;
        Assert.Equal("health -= 2 per second", change.Summary);
        change.increaseOrDecreasePerSecond = 0f;
        Assert.Equal("health unchanged", change.Summary);
    }

    [Fact]
    public void ObjectTasksDestroyEnableColourMoveAndSet()
    {
        var target = new GameObject("Target");
        var board = new Blackboard { ["obj"] = target };
        // The blackboard reference is cleared at once. The object itself stays alive until the
        // next frame runs its deferred destruction.
        Assert.Equal(Status.Success, Run(new DestroyObjectAT { obj = new() { name = "obj" } }, At(0, 0), board));
        Assert.Null(board["obj"]);
        Assert.True(target);
        Host.Frame(0.1f);
        Assert.False(target);

        var shown = new GameObject("Shown");
        var enable = new EnableObjectAT { obj = shown, active = false };
        Assert.Equal("Disable Shown", enable.Summary);
        Run(enable, At(0, 0));
        Assert.False(shown.activeSelf);

        var renderer = new GameObject().AddComponent<MeshRenderer>();
        Run(new ChangeColourAT { colour = new Color(1, 0, 0) }, renderer);
        Assert.Equal(new Color(1, 0, 0), renderer.material.color);

        var mover = At(0, 0);
        // Speed 2 over a 0.1 s frame moves 0.2 units toward the target. Once the mover is on the
        // target it stays there.
        var move = new MoveToTargetAT { currentTarget = At(1, 0), speed = 2 };
        Run(move, mover);
        Assert.Equal(new Vector3(0.2f, 0, 0), mover.position);
        mover.position = new Vector3(1, 0, 0);
        Run(move, mover);
        Assert.Equal(new Vector3(1, 0, 0), mover.position);

        Run(new SetVectorAT { variable = new() { name = "v" }, value = new Vector3(1, 2, 3) }, mover, board);
        Assert.Equal(new Vector3(1, 2, 3), board["v"]);
    }

    [Fact]
    public void VirusTasksStunLandHackAndShutDown()
    {
        var virus = new GameObject().AddComponent<Virus>();
        var agent = virus.GetComponent<NavMeshAgent>();
        // The Flying state counts as stunned and turns the NavMeshAgent off. Walking clears the
        // stun and turns the agent back on.
        Run(new SetVirusStateAT { state = Virus.State.Flying }, virus);
        Assert.True(new IsStunnedCT().Check(virus, new Blackboard()));
        Assert.False(agent.enabled);
        Run(new SetVirusStateAT { state = Virus.State.Walking }, virus);
        Assert.False(new IsStunnedCT().Check(virus, new Blackboard()));
        Assert.True(agent.enabled);

        virus.transform.position = new Vector3(3, 4, 0);
        var particles = new GameObject().AddComponent<ParticleSystem>();
        // Attacking reads the virus from the blackboard, sends it flying, and moves the particle
        // system to the virus's position before playing it.
        Run(new AttackVirusAT { virus = new() { name = "virus" }, particles = particles }, At(0, 0), new Blackboard { ["virus"] = virus.transform });
        Assert.Equal(Virus.State.Flying, virus.CurrentState);
        Assert.Equal(new Vector3(3, 4, 0), particles.transform.position);
        Assert.True(particles.isPlaying);

        // The ad needs one frame to set itself up before a hack can start on it.
        var ad = Prefabs.Ad(Vector2.zero);
        Host.Frame(0.1f);
        Assert.Equal(Status.Success, Run(new StartHackAT { ad = new() { name = "ad" } }, virus, new Blackboard { ["ad"] = ad.transform }));
        Assert.True(ad.BeingHacked);

        var bsod = Prefabs.Bsod();
        Assert.Equal(Status.Success, Run(new ShutdownAT(), virus));
        Assert.True(bsod.screen.activeSelf);
    }

    [Fact]
    public void StopMakesThePositionTheDestination()
    {
        var agent = new GameObject().AddComponent<NavMeshAgent>();
        agent.SetDestination(new Vector3(5, 0, 0));
        // Stopping sets the destination to the agent's current position. It leaves the agent
        // enabled, unlike the Flying state.
        Assert.Equal(Status.Success, Run(new StopAT(), agent));
        Assert.Equal(agent.transform.position, agent.destination);
        Assert.True(agent.enabled);
    }

    [Fact]
    public void ConstantStateAndHackEndAtOnce()
    {
        // These tasks finish on their first tick. ConstantState returns the status chosen by its
        // flag and uses that status's name as its summary.
        Assert.Equal(Status.Success, Run(new HackAT(), At(0, 0)));
        var constant = new ConstantState { success = false };
        Assert.Equal("Failure", constant.Summary);
        Assert.Equal(Status.Failure, Run(constant, At(0, 0)));
        constant.success = true;
        Assert.Equal("Success", constant.Summary);
        Assert.Equal(Status.Success, Run(constant, At(0, 0)));
    }
}
