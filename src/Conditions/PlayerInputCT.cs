/*
 * True on every frame the chosen key is held down, not only on the frame it is pressed.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
	public class PlayerInputCT : ConditionTask
	{
		public KeyCode key;

		protected override bool OnCheck()
		{
			return Input.GetKey(key);
		}
	}
}
