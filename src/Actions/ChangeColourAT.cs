/*
 * Caches the agent's MeshRenderer at init, then on each run sets its material colour and succeeds
 * at once.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	public class ChangeColourAT : ActionTask {

		public Color colour;

		private MeshRenderer meshRenderer;

		protected override string OnInit(){

			meshRenderer = agent.GetComponent<MeshRenderer>();

			return null;
		}

		protected override void OnExecute(){

			// Reading material gives this renderer its own material instance, so other objects
			// that share the material keep their colour.
			meshRenderer.material.color = colour;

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
