/*
 * Caches the agent's NavMeshAgent at init, halts it by setting its destination to its current
 * position, then succeeds.
 */
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.AI;

namespace NodeCanvas.Tasks.Actions
{
	public class StopAT : ActionTask
	{
		private NavMeshAgent navAgent;

		protected override string OnInit()
		{
			navAgent = agent.GetComponent<NavMeshAgent>();

			return null;
		}

		protected override void OnExecute()
		{
			navAgent.SetDestination(navAgent.transform.position);
			EndAction(true);
		}
	}
}
