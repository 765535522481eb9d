/*
 * Casts a line on adMask from the agent to the power button. On a hit it stores the first
 * collider's transform as the blocking ad and succeeds, and with no hit it fails. It skips the
 * cast and succeeds when the agent is already inside an ad.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class DetectBlockingAdAT : ActionTask
	{
		public BBParameter<Transform> powerButton;

		// Detect unless `blockingAd` is convex around the path
		public LayerMask adMask = -1;

		[BlackboardOnly]
		public BBParameter<Transform> blockingAd;

		[BlackboardOnly]
		public BBParameter<bool> insideAd;

		protected override void OnExecute()
		{
			if (insideAd.value)
			{
				// blockingAd keeps whatever value it had before on this path.
				EndAction(true);
				return;
			}
			
			if (Physics.Linecast(agent.transform.position, powerButton.value.position, out RaycastHit hit, adMask))
			{
				blockingAd.value = hit.collider.transform;
				
				EndAction(true);
			}
			else
				EndAction(false);
		}
	}
}
