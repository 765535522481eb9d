/*
 * Checks the agent's NavMeshAgent for a path it can still follow and is false whenever the
 * component is disabled.
 */
using NodeCanvas.Framework;
using UnityEngine.AI;

namespace NodeCanvas.Tasks.Conditions
{
    public class HasPathCT : ConditionTask<NavMeshAgent>
    {
	    private const float EndOfPathThreshold = 1f;

        protected override bool OnCheck()
        {
	        if (!agent.enabled)
		        return false;
	        // True for a complete path, or for any other path status while more than 1 unit of
	        // distance remains.
	        return agent.pathStatus == NavMeshPathStatus.PathComplete 
	               || agent.remainingDistance > EndOfPathThreshold;
        }
    }
}
