/*
 * Base view holding a tier and an optional TierView that recolors meshes for that tier.
 */
using UnityEngine;

namespace Game
{
    public class SubjectView : mvc.View
    {
        [HideInInspector]
        public TierView tierView;
        [HideInInspector]
        public int tier;
        public void SetTierMaterial()
        {
            // A tier of 0 or below, or no TierView, leaves the mesh as it is.
            if (tierView != null && tier > 0)
            {
                tierView.SetTierMaterial(tier);
            }
        }
    }
}
