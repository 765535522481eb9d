/*
 * Ends immediately with a fixed result: success when the flag is set, failure otherwise, and the
 * node label shows which.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{
	[Description("Static Success or Failure value")]
	public class ConstantState : ActionTask
	{
		public bool success = true;

		protected override string info
		{
			get { return success ? "Success" : "Failure"; }
		}

		protected override void OnExecute()
		{
			EndAction(success);
		}
	}
}
