/*
 * True when the target transform is strictly closer to the agent than rangeDistance; the init,
 * enable and disable overrides do nothing.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {
	public class TargetInRangeCT : ConditionTask {

		protected override string OnInit() {
			return null;
		}

		protected override void OnEnable() {

		}

		protected override void OnDisable() {

		}

		protected override bool OnCheck(){

			return Vector3.Distance(currentTarget.value.position, agent.transform.position) < rangeDistance;
		}
		public BBParameter<Transform> currentTarget;
		public float rangeDistance;
	}
}
