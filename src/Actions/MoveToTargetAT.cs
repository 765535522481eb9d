/*
 * Moves the agent one frame's step of speed toward the target and succeeds at once, so continued
 * motion needs the task to run every frame.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class MoveToTargetAT : ActionTask {

		public BBParameter<Transform> currentTarget;
		public float speed;

		protected override string OnInit(){
			return null;
		}

		protected override void OnExecute() {
			// At zero distance normalized gives a zero vector, so the agent takes no step.
			var targetingDir = (currentTarget.value.position - agent.transform.position);
			agent.transform.position += targetingDir.normalized * speed * Time.deltaTime;

			EndAction(true);
		}

		protected override void OnUpdate(){

		}

		protected override void OnStop(){

		}

		protected override void OnPause(){

		}
	}
}
