/*
 * Tests the behaviour-tree condition tasks by calling Check directly with a throwaway agent and a
 * blackboard that every test shares. The tests pin down the exact boundaries: distance comparisons
 * are strict. They also check which blackboard variables a condition writes on success and which
 * it leaves alone or clears on failure. Summary strings are checked for the threshold and bool
 * conditions.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using NodeCanvas.Tasks.Conditions;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Type = NodeCanvas.Tasks.Conditions.ValueReachedThresholdCT.ComparisonType;

public class ConditionTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts with an empty board.
    /// </summary>
    private readonly Blackboard board = new();

    [Fact]
    public void SearchFindsASpecificObjectStrictlyInsideTheDistance()
    {
        var target = At(3, 0);
        var search = new SearchCT { targetObject = target, searchDistance = 3f, foundObject = new() { name = "found" }, targetDistance = new() { name = "distance" } };
        // A target exactly 3 units away is not inside a search distance of 3. A failed search
        // leaves the board empty.
        Assert.False(search.Check(At(0, 0), board));
        Assert.Empty(board);
        target.position = new Vector3(2.5f, 0, 0);
        Assert.True(search.Check(At(0, 0), board));
        Assert.Equal(target, board["found"]);
        Assert.Equal(2.5f, board["distance"]);
    }

    [Fact]
    public void SearchByTagPicksTheNearestTaggedColliderInRange()
    {
        var near = At(2, 0, "Virus");
        // Only objects with colliders can be found. The untagged one at x = 1 is nearer but has
        // the wrong tag, and the tagged one at x = 20 is out of range, so the nearest match is the
        // one at x = 2.
        foreach (var t in new[] { near, At(4, 0, "Virus"), At(1, 0), At(20, 0, "Virus") }) t.gameObject.AddComponent<BoxCollider>();
        var search = new SearchCT
        {
            searchFor = SearchCT.SearchType.ObjectWithTag, targetTag = "Virus", searchDistance = 5f,
            foundObject = new() { name = "found" }, targetDistance = new() { name = "distance" },
        };
        Assert.True(search.Check(At(0, 0), board));
        Assert.Equal(near, board["found"]);
        Assert.Equal(2f, board["distance"]);

        // A failed tag search keeps the values written by the earlier success.
        search.searchDistance = 0.5f;
        Assert.False(search.Check(At(0, 0), board));
        Assert.Equal(near, board["found"]);
        Assert.Equal(2f, board["distance"]);
    }

    [Fact]
    public void ValueReachedThresholdComparesAndShowsItsOperator()
    {
        board["value"] = 3f;
        // With the value equal to the threshold of 3, only the comparisons that include equality
        // pass.
        foreach (var (type, text, passes) in new[] { (Type.GreaterThan, ">", false), (Type.GreaterOrEqual, ">=", true), (Type.LessThan, "<", false), (Type.LessThanOrEqual, "<=", true), (Type.Equal, "==", true) })
        {
            var check = new ValueReachedThresholdCT { comparisonType = type, value = new() { name = "value" }, threshold = 3f };
            Assert.Equal(passes, check.Check(At(0, 0), board));
            Assert.Equal($"value {text} 3", check.Summary);
        }
    }

    [Fact]
    public void DistanceComparesStrictlyInBothModes()
    {
        board["a"] = Vector3.zero;
        board["b"] = new Vector3(2, 0, 0);
        // The points are exactly 2 apart, so a distance of 2 fails in both modes. The comparisons
        // are strict either way.
        foreach (var (mode, distance, passes) in new[] { (DistanceCT.Mode.CloserThan, 2f, false), (DistanceCT.Mode.CloserThan, 3f, true), (DistanceCT.Mode.FartherThan, 2f, false), (DistanceCT.Mode.FartherThan, 1f, true) })
            Assert.Equal(passes, new DistanceCT { a = new() { name = "a" }, b = new() { name = "b" }, compareMode = mode, distance = distance }.Check(At(0, 0), board));
    }

    [Fact]
    public void InsideAdWritesTheAdOrClearsBoth()
    {
        var ad = Prefabs.Ad(Vector2.zero);
        Host.Frame(0.1f);
        var agent = At(0.5f, 0.5f);
        var inside = new InsideAdCT { insideAd = new() { name = "insideAd" }, ad = new() { name = "ad" } };
        // The agent at (0.5, 0.5) lies within the ad at the origin, so the condition writes true
        // and the ad's transform.
        Assert.True(inside.Check(agent, board));
        Assert.Equal(true, board["insideAd"]);
        Assert.Equal(ad.transform, board["ad"]);

        agent.position = new Vector3(50, 50, 0);
        // Outside every ad the condition fails, writes false and sets the ad variable to null.
        Assert.False(inside.Check(agent, board));
        Assert.Equal(false, board["insideAd"]);
        Assert.Null(board["ad"]);
    }

    [Fact]
    public void HasPathNeedsAnEnabledAgentAndACompletePathOrOneFarFromItsEnd()
    {
        var agent = new GameObject().AddComponent<NavMeshAgent>();
        var hasPath = new HasPathCT();
        // The destination is only 0.5 away and the path is complete, so the check passes.
        agent.SetDestination(new Vector3(0.5f, 0, 0));
        Assert.True(hasPath.Check(agent, board));
        // A partial path with a near destination fails. After the destination is moved 3 units
        // away the same partial path passes.
        agent.pathStatus = NavMeshPathStatus.PathPartial;
        Assert.False(hasPath.Check(agent, board));
        agent.SetDestination(new Vector3(3, 0, 0));
        Assert.True(hasPath.Check(agent, board));
        agent.enabled = false;
        Assert.False(hasPath.Check(agent, board));
    }

    [Fact]
    public void SimpleConditionsCheckExistenceInputRangeAndBools()
    {
        var obj = new GameObject();
        var exists = new ObjectExistsCT { obj = obj };
        Assert.True(exists.Check(At(0, 0), board));
        // Destroy takes effect only after the next frame, so the frame is needed before the check
        // sees the object as gone.
        Object.Destroy(obj);
        Host.Frame(0.1f);
        Assert.False(exists.Check(At(0, 0), board));

        var input = new PlayerInputCT { key = KeyCode.Space };
        Assert.False(input.Check(At(0, 0), board));
        Input.keysHeld.Add(KeyCode.Space);
        Assert.True(input.Check(At(0, 0), board));

        // The target is exactly 2 away, so a range of 2 fails and a range of 3 passes.
        var range = new TargetInRangeCT { currentTarget = At(2, 0), rangeDistance = 2 };
        Assert.False(range.Check(At(0, 0), board));
        range.rangeDistance = 3;
        Assert.True(range.Check(At(0, 0), board));

        board["flag"] = false;
        var checkBool = new CheckBoolCT { variable = new() { name = "flag" }, checkIfVariableIs = false };
        Assert.True(checkBool.Check(At(0, 0), board));
        Assert.Equal("flag = False", checkBool.Summary);
    }
}
