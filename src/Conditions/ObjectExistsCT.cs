/*
 * Checks whether the object exists, using Unity's bool conversion, which is false for null or
 * destroyed objects, and compares that with targetExistenceState.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{

	public class ObjectExistsCT : ConditionTask {

		public BBParameter<GameObject> obj;
		public BBParameter<bool> targetExistenceState = true;

		override protected string info{
			get {return obj?.ToString() + (targetExistenceState.value ? " exists" : " doesn't exist");}
		}

		protected override bool	OnCheck() {
			return ( (bool) obj.value ) == targetExistenceState.value;
		}
	}
}
