/*
 * Copies the value parameter into the blackboard vector variable and succeeds; the label shows the
 * assignment as variable = value.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class SetVectorAT : ActionTask
	{
		[BlackboardOnly]
		public BBParameter<Vector3> variable;

		public BBParameter<Vector3> value;

		protected override string info
		{
			get { return $"{variable} = {value}"; }
		}

		protected override void OnExecute()
		{
			variable.value = value.value;
			EndAction(true);
		}
	}
}
