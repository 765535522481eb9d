/*
 * Does nothing but succeed when executed; the other lifecycle overrides are empty, and init
 * reports no error by returning null.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class HackAT : ActionTask { 

		protected override string OnInit(){

			return null;
		}

		protected override void OnExecute(){

			EndAction(true);
		}

		protected override void OnUpdate(){
			
		}

		protected override void OnStop(){

		}

		protected override void OnPause(){
			
		}
	}
}
