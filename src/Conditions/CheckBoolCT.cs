/*
 * True when the blackboard bool equals checkIfVariableIs, so setting that to false inverts the
 * check; the label shows the name and expected value.
 */
using NodeCanvas.Framework;

namespace NodeCanvas.Tasks.Conditions {

	public class CheckBoolCT : ConditionTask {

		[BlackboardOnly]
		public BBParameter<bool> variable;

		public bool checkIfVariableIs = true;

		override protected string info{
			get {return variable.name + " = " + checkIfVariableIs.ToString() ;}
		}
		

		override protected bool OnCheck(){
			
			return variable.value == checkIfVariableIs;
		}
	}
}
