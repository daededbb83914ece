// The game's own class (missing from the first commit): runs the system-dynamics flows it holds, each physics step.
using System.Collections.Generic;
using UnityEngine;

namespace Daltevio
{
    public class TBSDEngine : MonoBehaviour
    {
        public List<TBSDFlow> flows = new List<TBSDFlow>();

        void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            for (int i = 0; i < flows.Count; i++)
            {
                flows[i].evaluate(dt);
            }
        }
    }
}
