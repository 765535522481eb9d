/*
 * Activates or deactivates the given GameObject according to the active flag and succeeds; the
 * label reads Enable or Disable followed by the object.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class EnableObjectAT : ActionTask {

		public BBParameter<GameObject> obj;
		public BBParameter<bool> active = true;

		override protected string info{
			get {return (active.value?"Enable ":"Disable ") + obj.ToString();}
		}

		protected override void OnExecute() {

			obj.value.SetActive(active.value);
			EndAction(true);
		}
	}
}
