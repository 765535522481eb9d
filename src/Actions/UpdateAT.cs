/*
 * Holds two action tasks that change values over time. The first counts a timer past a threshold,
 * then increments a static counter and succeeds. The second applies one frame's per-second change
 * to a blackboard float, optionally clamps it, and succeeds straight away.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{
    public class UpdateAT : ActionTask // updates antivirus every 5 s
    {
        public BBParameter<float> updateTime = 5;
        private float timer;
        protected override void OnExecute()
        {
            // The timer is reset on each execution, so every run waits a full interval.
            timer = 0;
        }
        protected override void OnUpdate()
        {
            timer += Time.deltaTime;

            // Because the test is strict and the timer grows in frame steps, with updateTime 5 the
            // action ends on the first frame after the total passes 5 seconds.
            if (timer > updateTime.value)
            {
                Score.antivirusUpdates += 1;
                EndAction(true);
            }
        }
        
    }

    [Description("Updates a float value every frame, with optional min and max")]
    public class UpdateValueAT : ActionTask // Update value action
    {
        [RequiredField, BlackboardOnly]
        public BBParameter<float> value;
        [ShowIfAttribute("clamp", 1)]
        public Vector2 minMax = Vector2.up;
        public BBParameter<float> increaseOrDecreasePerSecond;

        public bool clamp = false;

        protected override string info { get {
                string finalString = (value.isDefined ? value.name : "[value]");
                // When the rate is unset, the info reads " modified". Otherwise a rate of -3 reads
                // " -= 3 per second".
                string operatorText = (increaseOrDecreasePerSecond.isNoneOrNull ? " modified" : GetInfoOperatorText(increaseOrDecreasePerSecond.value));
                finalString += (clamp ? string.Format(" ({0}-{1})", minMax.x, minMax.y) : "");
                return finalString + operatorText;
            } 
        }

        private string GetInfoOperatorText(float value)
        {
            var finalString = "";

            if (value > 0)
            {
                finalString = string.Format(" += {0} per second", value);
            }
            else if (value < 0)
            {
                finalString = string.Format(" -= {0} per second", Mathf.Abs(value));
            }
            else finalString = " unchanged";

            return finalString;
        }

        protected override void OnUpdate()
        {
            // At 2 per second with a 0.02 s frame, the value grows by 0.04.
            value.value += increaseOrDecreasePerSecond.value * Time.deltaTime;

            if (clamp)
            {
                value.value = Mathf.Clamp(value.value, minMax.x, minMax.y);
            }
            
            // The action ends on its first update, so each run applies only one frame's change.
            EndAction(true);
        }
    }
}
