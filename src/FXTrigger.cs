using System.Collections.Generic;
using UnityEngine;

namespace ScrambleKit
{
    /// <summary>
    /// An effect fired at a transform: spawns each of its prefabs at that transform's position.
    /// One with nothing to spawn does nothing.
    /// </summary>
    [System.Serializable]
    public class FXTrigger
    {
        public List<Transform> Prefabs = new List<Transform>();

        public void Trigger(Transform at)
        {
            foreach (Transform prefab in Prefabs)
            {
                Object.Instantiate(prefab, at.position, Quaternion.identity);
            }
        }
    }
}
