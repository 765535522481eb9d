/*
 * Calls BSOD.Activate and succeeds immediately, without waiting on it.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class ShutdownAT : ActionTask
	{
		protected override void OnExecute()
		{
			BSOD.Activate();
			EndAction(true);
		}
	}
}
