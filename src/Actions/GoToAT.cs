using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.AI;

namespace NodeCanvas.Tasks.Actions
{
	[Description("Sets the destination to the target. Fails if we are already going there")]
	public class GoToAT : ActionTask<NavMeshAgent>
	{
		private Vector3 lastSetDestination;

		const float MinMovementToCountAsNewDestination = 0.3f;

		public BBParameter<Vector3> target;

		protected override string info => $"Go to {target}";

		protected override void OnExecute()
		{
			// A disabled agent counts as success, so the graph moves on.
			if (!agent.enabled)
			{
				EndAction(true);
				return;
			}

			var previousDestination = agent.destination;
			agent.SetDestination(target.value);
			// Succeeds only when the agent's destination before this call differs from target and
			// target moved over 0.3 units since the last success.
			if (previousDestination != target.value  && Vector3.Distance(target.value, lastSetDestination) > MinMovementToCountAsNewDestination)
			{
				lastSetDestination = target.value;
				EndAction(true);
			}
			else
			{
				EndAction(false);
			}
		}
	}
}
