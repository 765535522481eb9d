/*
 * True while the Virus agent is in the Flying state.
 */
using NodeCanvas.Framework;

namespace NodeCanvas.Tasks.Conditions
{
	public class IsStunnedCT : ConditionTask<Virus>
	{
		protected override bool OnCheck()
		{
			return agent.CurrentState == Virus.State.Flying;
		}
	}
}
