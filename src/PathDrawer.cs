/*
 * Each frame draws the first maxDistance world units of the NavMeshAgent's current path as line
 * segments, clipping the segment that crosses that length and stopping there.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class PathDrawer : MonoBehaviour
{
    public float maxDistance = 3;
    
    private NavMeshAgent agent;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    private void Update()
    {
        // Re-fetches the agent if Update runs before Start has set it.
        if (!agent)
        {
            agent = GetComponent<NavMeshAgent>();
        }

        if (!agent.hasPath || agent.path.corners.Length < 2)
        {
            return;
        }

        var distanceApplied = 0f;
        for (var i = 0; i < agent.path.corners.Length - 1; i++)
        {
            var pos1 = agent.path.corners[i];
            var pos2 = agent.path.corners[i + 1];
            var distanceToApply = Vector3.Distance(pos1, pos2);
            var dir = pos2 - pos1;
            dir.Normalize();

            // Worked: with maxDistance 3 and segments of 2 and 2, the first is drawn whole and the
            // second is cut to 1 unit; the total then reaches 4 > 3, which ends the loop.
            if (distanceApplied + distanceToApply > maxDistance)
            {
                pos2 = pos1 + dir * (maxDistance - distanceApplied);
            }

            Draw.DrawLine(pos1, pos2);
            distanceApplied += distanceToApply;

            if (distanceApplied > maxDistance)
            {
                return;
            }
        }
    }
}
