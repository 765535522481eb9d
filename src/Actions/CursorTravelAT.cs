/*
 * Moves the agent toward the blackboard ad in three phases that OnUpdate picks by timer: a short
 * eased nudge toward the ad, an eased trip to a randomly offset point near the ad, then a random
 * wait before succeeding. OnExecute draws the phase durations and the nudge point, and scales both
 * durations by the nudge length. Move advances whichever phase timer it is given and interpolates
 * between the shared start and target fields, which each phase sets when it begins.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Tobo.Util;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
	/// <summary>
	/// Travels a little to the destination, then zips over, potentially overshooting
	/// </summary>
	[Description("Travels a little to the destination, then zips over, potentially overshooting")]
	public class CursorTravelAT : ActionTask
	{
		/// <summary>
		/// With no ad assigned the position is the world origin, so the cursor then heads toward
		/// zero.
		/// </summary>
		private Vector3 adPosition => ad.isNoneOrNull ? Vector3.zero : ad.value.position;

		[BlackboardOnly]
		public BBParameter<Transform> ad;

		/// <summary>
		/// Min and max, as x and y, of the random factor applied to start.DirNN(adPosition) for the
		/// telegraph nudge.
		/// </summary>
		public BBParameter<Vector2> telegraphDistanceFac = new Vector2(0.1f, 0.2f);
		public BBParameter<Vector2> telegraphTime = new Vector2(0.3f, 0.7f);
		
		[ParadoxNotion.Design.Header("Speed")]
		public BBParameter<Vector2> travelTime = new Vector2(0.4f, 1f);
		public BBParameter<Vector2> waitTime = new Vector2(0, 0.5f);

		// We can randomize the target
		public BBParameter<float> targetRandomization = 0.2f;
		public BBParameter<float> overUndershootRandomization = 0.2f;

		public BBParameter<float> timeMultAtMaxDistance = 2.5f;
		public BBParameter<Vector2> distForTimeCalculation = new Vector2(1, 5f);
		
		/// <summary>
		/// Elapsed seconds of the telegraph and travel phases; OnUpdate compares each with its cur*
		/// duration to choose the phase.
		/// </summary>
		private float telegraphFac;
		private float travelFac;
		private float timer;

		private float curTelegraphTime;
		private float curTravelTime;

		Vector3 velocity;
		/// <summary>
		/// Interpolation endpoints shared by both phases: first set in OnExecute for the nudge,
		/// then reset when travel begins.
		/// </summary>
		Vector3 start;
		Vector3 target;

		protected override void OnExecute()
		{
			telegraphFac = 0;
			
			curTelegraphTime = UnityEngine.Random.Range(telegraphTime.value.x, telegraphTime.value.y);
			curTravelTime = UnityEngine.Random.Range(travelTime.value.x, travelTime.value.y);
			
			start = agent.transform.position;
			target = start + start.DirNN(adPosition)
			               * UnityEngine.Random.Range(telegraphDistanceFac.value.x, telegraphDistanceFac.value.y);

			// The nudge length is clamped into distForTimeCalculation and remapped from that range
			// onto 1 to timeMultAtMaxDistance, and both durations are multiplied by the result, so
			// longer nudges take longer.
			float timeMult = Remap.Float(Mathf.Clamp(start.Dist(target), distForTimeCalculation.value.x,
				distForTimeCalculation.value.y), distForTimeCalculation.value.x,
				distForTimeCalculation.value.y, 1, timeMultAtMaxDistance.value);

			curTelegraphTime *= timeMult;
			curTravelTime *= timeMult;
		}

		protected override void OnUpdate()
		{
			// Telegraphing the direction
			if (telegraphFac < curTelegraphTime)
			{
				// The telegraph phase eases with SmoothStep2 from the start recorded at execution
				// to the nudge point.
				Move(ref telegraphFac, curTelegraphTime, Ease.SmoothStep2);

				// Time is up for telegraphing
				if (telegraphFac >= curTelegraphTime)
				{
					// When telegraphing ends, travel is set up from where the agent now stands,
					// aimed at the ad, with offsets scaled by the current distance.
					travelFac = 0;
					start = agent.transform.position;
					target = adPosition;
					var initialDist = start.Dist(target);
					// A random point in the unit circle, scaled by targetRandomization and the
					// distance, shifts the target; at distance 10 with the default 0.2 that is up
					// to 2 units.
					target += (UnityEngine.Random.insideUnitCircle * targetRandomization.value * initialDist).XYToXZ();
					// Shifts the target along start.Dir(adPosition) by up to plus or minus
					// overUndershootRandomization of the distance, so it may stop short of the ad
					// or pass it.
					target += start.Dir(adPosition) * UnityEngine.Random.Range(-overUndershootRandomization.value,
						overUndershootRandomization.value) * initialDist;
				}
			}
			// Actually traveling
			else if (travelFac < curTravelTime)
			{
				// Travel eases with SmoothStop4; this branch only runs once the telegraph timer
				// has reached its duration.
				Move(ref travelFac, curTravelTime, Ease.SmoothStop4);

				// Arrived at the destination
				if (travelFac >= curTravelTime)
				{
					// The wait duration is drawn once, on arrival.
					timer = UnityEngine.Random.Range(waitTime.value.x, waitTime.value.y);
				}
			}
			// Wait for it a little
			else
			{
				timer -= Time.deltaTime;

				// Time is up
				if (timer <= 0)
				{
					EndAction(true);
				}
			}
		}

		/// <summary>
		/// Adds the frame time to the given phase timer and places the agent at the eased fraction
		/// of the start-to-target line; Vector3.Lerp clamps that fraction to 0..1 when the timer
		/// overshoots.
		/// </summary>
		private void Move(ref float elapsed, float totalTime, Func<float, float> smoothing)
		{
			elapsed += Time.deltaTime;

			float fac = smoothing(elapsed / totalTime);

			agent.transform.position = Vector3.Lerp(start, target, fac);
		}
	}
}
