/*
 * Knocks the blackboard virus flying, moves the particle system to the virus's position, plays it
 * with its children, and succeeds at once.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class AttackVirusAT : ActionTask
	{
		[BlackboardOnly]
		public BBParameter<Transform> virus;
		public ParticleSystem particles;

		protected override void OnExecute()
		{
			virus.value.GetComponent<Virus>().SendFlying(true);
			particles.transform.position = virus.value.position;
			particles.Play(true);
			EndAction(true);
		}
	}
}
