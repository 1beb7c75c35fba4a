/*
 * Tool view that applies its tool's tier material once, at Start, through the TierView that Awake
 * finds on the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class ToolView : SubjectView
    {
        private Transform _transform;
        private Tool tool;

        private void Awake()
        {
            _transform = transform;
            tierView = GetComponent<TierView>();
        }

        private void Start()
        {
            // Only a SetInfo call made before Start gets its tier applied; later calls just store
            // the tool.
            if (tool != null)
            {
                tier = tool.tier;
                SetTierMaterial();
            }
        }

        public virtual void SetInfo(Tool inTool)
        {
            // A null argument keeps the previous tool.
            if (inTool != null)
            {
                tool = inTool;
            }
        }
    }

}
