/*
 * Checks whether a target is within a search radius of the agent: either one given transform, or
 * the nearest collider carrying a given tag. On success it writes the target and its distance into
 * blackboard variables. The enum choice decides which branch OnCheck takes, and the inspector
 * attributes show only the fields for that branch. The tag branch reuses one static collider
 * buffer shared by every instance of this condition.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{
    [Description("Searches for an object (or any object with a given tag), succeeding and storing it if found")]
    public class SearchCT : ConditionTask
    {
        
        public enum SearchType { SpecificObject, ObjectWithTag }
        public SearchType searchFor;
        /// <summary>
        /// ShowIf value 1 matches ObjectWithTag, the enum's second member, so the tag and layer
        /// mask appear only in tag mode.
        /// </summary>
        [ShowIfAttribute("searchFor", 1), TagField]
        public string targetTag = "Untagged";
        [ShowIfAttribute("searchFor", 0)]
        public BBParameter<Transform> targetObject;
        [ShowIfAttribute("searchFor", 1)]
        public LayerMask targetTagLayermask = ~0;

        [ParadoxNotion.Design.HeaderAttribute("Distance")]
        public BBParameter<float> searchDistance = 10;

        [ParadoxNotion.Design.HeaderAttribute("Return Values")]
        [BlackboardOnly]
        public BBParameter<Transform> foundObject;
        [BlackboardOnly]
        public BBParameter<float> targetDistance;

        protected override string info
        {
            get
            {
                if (searchFor == SearchType.SpecificObject)
                {
                    return targetObject?.ToString() + " < " + searchDistance;
                }
                else
                {
                    return "object tagged '<b>" + targetTag + "</b>' < " + searchDistance;
                }
            }
        }

        //create non-allocation data storage
        private static Collider[] cachedHits = new Collider[128];

        /// <summary>
        /// The tag query fills at most the 128 slots of the shared buffer, so any overlapping
        /// colliders beyond that are never considered.
        /// </summary>
        protected override bool OnCheck()
        {
            float distFromCompare;

            //check if isnt searching for tag
            if (searchFor == SearchType.SpecificObject)
            {
                //see if vector3 is close
                distFromCompare = Vector3.Distance(targetObject.value.position, agent.transform.position);
                // The comparison is strict, so a target at exactly searchDistance fails and the
                // return values stay untouched.
                if (distFromCompare < searchDistance.value)
                {
                    foundObject.value = targetObject.value;
                    targetDistance.value = distFromCompare;
                    return true;
                }
                else
                    return false;
            }

            //tag search only after
            int hits = Physics.OverlapSphereNonAlloc(agent.transform.position, searchDistance.value, cachedHits, targetTagLayermask);
            Transform bestTarget = null;
            // Starting at infinity means the first hit with a matching tag always becomes the
            // current best.
            float closestDistance = Mathf.Infinity;

            //loop through non allocated hits
            for (int i = 0; i < hits; i++)
            {
                //save transform of collider
                Transform potentialTarget = cachedHits[i].transform;

                //check if it matches tag
                if (potentialTarget.CompareTag(targetTag))
                {
                    // The distance is measured to the transform's position, not the collider
                    // surface. A large collider can overlap the sphere while its transform lies
                    // farther out, so the stored distance can exceed searchDistance.
                    distFromCompare = Vector3.Distance(potentialTarget.position, agent.transform.position);
                    //if distance is closer than the nearest, save as new variable
                    if (distFromCompare < closestDistance)
                    {
                        // The strict less-than keeps the earliest hit when two candidates are
                        // equally close.
                        bestTarget = potentialTarget;
                        closestDistance = distFromCompare;
                    }
                }

            }

            //if a target exists, save there info
            if (bestTarget != null)
            {
                foundObject.value = bestTarget;
                targetDistance.value = closestDistance;
                return true;
            }
            
            //if nothing found, return false
            return false;
        }
    }
}
