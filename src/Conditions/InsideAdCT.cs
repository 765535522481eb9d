/*
 * Finds the first ad in Ad.All whose Rect contains the agent's position, writes its transform (or
 * null) and the found flag to the blackboard, and returns that flag.
 */
using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions
{
	public class InsideAdCT : ConditionTask
	{
		[BlackboardOnly]
		public BBParameter<bool> insideAd;
		[BlackboardOnly]
		public BBParameter<Transform> ad;

		protected override bool OnCheck()
		{
			Ad ad = Ad.All.FirstOrDefault(ad => ad.Rect.Contains(agent.transform.position));

			this.ad.value = ad ? ad.transform : null;
			return insideAd.value = ad;
		}
	}
}
