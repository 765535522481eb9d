/*
 * Starts the hack on the Ad component of the blackboard ad transform, then succeeds immediately.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class StartHackAT : ActionTask
	{
		[BlackboardOnly]
		public BBParameter<Transform> ad;

		protected override void OnExecute()
		{
			ad.value.GetComponent<Ad>().StartHack();
			EndAction(true);
		}
	}
}
