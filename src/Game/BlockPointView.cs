/*
 * Shows a block in a slot. The block's prefab is looked up by name through GameManeger and
 * instantiated under this object, or under blockPoint for the game-over display, and its BlockView
 * gets the block data. Removing a block clears every child of the matching parent.
 */
using Common;
using mvc;
using UnityEngine;

namespace Game
{
    public class BlockPointView : View
    {
        public int index;
        public BlockPointType type;       
        public Transform blockPoint;
        public GameObject pointEffect;

        private Transform _transform;

        [HideInInspector]
        public BlockView blockView;

        #region Unity lifecycle
        /// <summary>
        /// AddBlock and RemoveBlock use this cached transform, so Awake must have run before they
        /// are called.
        /// </summary>
        void Awake()
        {
            _transform = transform;
        }
        // Use this for initialization
        void Start()
        {

        }
        #endregion

        public void AddBlock(Block block)
        {
            if (block != null)
            {
                // Passing false keeps the prefab's local pose relative to this slot rather than
                // its world pose.
                blockView = GameObject.Instantiate(
                Singleton<GameManeger>.Instance.GetAppPrefab(block.prefab), _transform, false).GetComponent<BlockView>();

                blockView.SetInfo(block);
            }
        }

        public void RemoveBlock()
        {
            Singleton<Help>.Instance.ClearChildObjects(_transform);
        }

        public void AddGameOverBlock(Block block)
        {
            // Does nothing when blockPoint is not assigned.
            if (block != null && blockPoint != null)
            {
                blockView = GameObject.Instantiate(
                Singleton<GameManeger>.Instance.GetAppPrefab(block.prefab), blockPoint, false).GetComponent<BlockView>();

                blockView.SetInfo(block);
            }
        }

        public void RemoveGameOverBlock()
        {
            Singleton<Help>.Instance.ClearChildObjects(blockPoint);
        }

        public void StartEffect()
        {
            if (pointEffect != null)
            {
                // pointEffect must carry an EmitPlayAudio component.
                pointEffect.GetComponent<EmitPlayAudio>().StartEmit();
            }
        }
    }
}
