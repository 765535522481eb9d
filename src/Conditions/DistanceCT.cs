/*
 * Compares the distance between two blackboard points with a threshold and is true when they are
 * closer or farther, depending on compareMode.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
	public class DistanceCT : ConditionTask
	{

		public enum Mode
		{
			CloserThan,
			FartherThan,
		}

		[BlackboardOnly]
		public BBParameter<Vector3> a;

		[BlackboardOnly]
		public BBParameter<Vector3> b;

		public Mode compareMode;

		public BBParameter<float> distance;

		protected override string info 
		{
			get { return $"Distance({a}, {b}) " + (compareMode == Mode.CloserThan ? "< " : "> ") + distance; }
		}

		protected override bool OnCheck()
		{
			float d = Vector3.Distance(a.value, b.value);

			// Both comparisons are strict, so a distance equal to the threshold fails in either
			// mode; for example, 5 against 5 is false.
			if (compareMode == Mode.CloserThan)
				return d < distance.value;
			else
				return d > distance.value;
		}
	}
}
