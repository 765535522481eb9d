/*
 * Sets the chosen state on the Virus agent and succeeds at once; the node label shows that state
 * in bold.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class SetVirusStateAT : ActionTask<Virus>
	{
		public Virus.State state;

		protected override string info => $"Set state to <b>{state}</b>";

		protected override void OnExecute()
		{
			agent.CurrentState = state;
			EndAction(true);
		}
	}
}
