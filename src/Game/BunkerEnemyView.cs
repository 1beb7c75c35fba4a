/*
 * A bunker enemy that sits hidden in a tunnel and rises when a target appears. Update runs a state
 * loop. Wait polls for a target every 0.2 s, Open swings the two hatches apart, and Up lifts
 * blockPoint to a random height and then switches to Attack. Attack falls back to Wait once the
 * set is inactive or the target is gone. While waiting the object sits on layer 0, and its own
 * layer comes back when it reaches the top.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class BunkerEnemyView : EnemyView
    {
        public Transform leftLuk;
        public Transform rightLuk;
        public Transform blockPoint;

        private int enemyLayer;
        private Vector3 endUpPosition = new Vector3(0f, 1f, 0f);
        /// <summary>
        /// Hatch turn speed in degrees per second: turning from identity to 150 degrees takes 150 /
        /// 120 = 1.25 s.
        /// </summary>
        private float speedLukRotation = 120f;

        private Quaternion leftEndRotation = Quaternion.Euler(150f, 0f, 0f);
        private Quaternion rightEndRotation = Quaternion.Euler(-150f, 0f, 0f);

        private Quaternion startLeftRotation = Quaternion.identity;
        private Quaternion startRightRotation = Quaternion.identity;

        // Use this for initialization
        void Start()
        {
            // Remembers the layer to restore when the bunker reaches the top.
            enemyLayer = gameObject.layer;
            startLeftRotation = leftLuk.localRotation;
            startRightRotation = rightLuk.localRotation;
            // Keeps the rise height chosen in SetTunnelPosition if that ran before Start (else 1).
            endUpPosition = new Vector3(blockPoint.localPosition.x, endUpPosition.y, blockPoint.localPosition.z);
        }

        void Update()
        {
            // The destruction check runs first each frame; the state switch below still runs in
            // the same frame.
            if (TunnelView != null && TunnelView.CheckDestroy(_Transform.position))
            {
                DestroyEnemy();
            }

            switch (state)
            {
                case ActorState.Attack:
                    if (Set.isActive && Target != null)
                    {
                    }
                    else
                    {
                        // isStartWait makes the Wait branch start its coroutine only once per
                        // entry into Wait.
                        isStartWait = true;
                        SetState(ActorState.Wait);
                    }
                    break;
                case ActorState.Stand:
                    break;
                case ActorState.Search:
                    break;
                case ActorState.Wait:
                    if (isStartWait)
                    {
                        gameObject.layer = 0;
                        isStartWait = false;
                        // The previous routine is passed to EndCourotine before the new handle is
                        // stored, so lastRoutine always names the latest coroutine.
                        EndCourotine(lastRoutine);
                        lastRoutine = StartCoroutine(WaitNuma());
                    }
                    break;
                case ActorState.Up:
                    blockPoint.localPosition = Vector3.MoveTowards(blockPoint.localPosition, endUpPosition, Time.deltaTime * Set.upSpeed);
                    // MoveTowards lands exactly on the target, so this test passes on the frame
                    // the top height is reached.
                    if (blockPoint.localPosition.y >= endUpPosition.y)
                    {
                        Set.isActive = true;
                        gameObject.layer = enemyLayer;
                        SetState(ActorState.Attack);
                    }
                    break;
                case ActorState.Down:
                    break;
                case ActorState.Open:
                    // Only the left hatch decides when opening is done.
                    if (leftLuk.localRotation != leftEndRotation)
                    {
                        leftLuk.localRotation = Quaternion.RotateTowards(leftLuk.localRotation, leftEndRotation, Time.deltaTime * speedLukRotation);
                        rightLuk.localRotation = Quaternion.RotateTowards(rightLuk.localRotation, rightEndRotation, Time.deltaTime * speedLukRotation);
                    }
                    else
                    {
                        SetState(ActorState.Up);
                        EndCourotine(lastRoutine);
                        // Closing runs as a coroutine while Up raises the block, so the hatches
                        // shut during the rise.
                        lastRoutine = StartCoroutine(CloseLuk());
                    }
                    break;
                default:
                    break;
            }
        }

        public override void SetTunnelPosition(Vector3 position, Quaternion rotation, TunnelView inTunnelView)
        {
            TunnelView = inTunnelView;
            // Set.upOffset lifts the spawn point above the given tunnel position.
            _Transform.position = new Vector3(position.x, position.y + Set.upOffset, position.z);
            _Transform.rotation = rotation;

            SetBlockForwardDir();
            // Float Random.Range can return either bound, so the rise height lies in [minHeightUp,
            // maxHeightUp].
            endUpPosition = new Vector3(blockPoint.localPosition.x, Random.Range(Set.minHeightUp, Set.maxHeightUp), blockPoint.localPosition.z);
        }

        IEnumerator WaitNuma()
        {
            float delay = 0.2f;
            while (!CheckTarget())
            {
                yield return new WaitForSeconds(delay);
            }

            SetState(ActorState.Open);
        }

        IEnumerator CloseLuk()
        {
            float delay = 0.01f;
            // The loop ends when the left hatch is back at its Start rotation. Each step turns by
            // Time.deltaTime times the speed, and WaitForSeconds(0.01) lasts at least one frame.
            while (leftLuk.localRotation != startLeftRotation)
            {
                leftLuk.localRotation = Quaternion.RotateTowards(leftLuk.localRotation, startLeftRotation, Time.deltaTime * speedLukRotation);
                rightLuk.localRotation = Quaternion.RotateTowards(rightLuk.localRotation, startRightRotation, Time.deltaTime * speedLukRotation);

                yield return new WaitForSeconds(delay);
            }
        }
    }
}
