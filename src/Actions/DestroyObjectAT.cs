/*
 * Destroys the blackboard GameObject, sets the variable to null and succeeds; Object.Destroy takes
 * effect at the end of the frame.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	[Description("Deletes the specified object")]
	public class DestroyObjectAT : ActionTask
	{
		[BlackboardOnly]
		public BBParameter<GameObject> obj;

		protected override string info
		{
			get { return "Destroy " + obj; }
		}

		protected override void OnExecute()
		{
			Object.Destroy(obj.value);
			obj.value = null;
			EndAction(true);
		}
	}
}
