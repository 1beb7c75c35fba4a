/*
 * Controls a side-mounted gun block with three modes. Run searches for targets and fires like the
 * other gun blocks. View is a cosmetic loop that plays shot effects in bursts. Start and idle stop
 * everything. Search and firing share lastRoutine, and the view loop adds shotRoutine for its
 * effect, so StopAllActivities ends both handles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{

    public class SideBlockView : BlockView
    {
        private bool isSearch;

        private Coroutine shotRoutine;

        /// <summary>
        /// Each view burst lasts a random 3 to 5 seconds and is followed by a 5 second pause.
        /// </summary>
        private float maxViewPlayTime = 5f;
        private float minViewPlayTime = 3f;
        private float delayViewPlay = 5f;

        //---------------------------------------------------------
        // CLASS SPEC
        //---------------------------------------------------------
        public override void OnRun()
        {
            isActive = true;
            IsShoot = false;
            isSearch = false;

            SetBlockAction(BlockAction.Search);
        }

        public override void OnView()
        {
            StopAllActivities();
            lastRoutine = StartCoroutine(StartViewMode());
        }

        public override void OnStart()
        {
            StopAllActivities();
            SetBlockAction(BlockAction.Idle);
        }

        public override void OnIdle()
        {
            StopAllActivities();

        }

        public override void DoAction()
        {
            // The first call starts firing; later calls, while IsShoot holds, turn the gun toward
            // a target.
            if (!IsShoot && gunViewList != null && gunViewList.Length > 0)
            {
                isSearch = false;
                IsShoot = true;
                EndCourotine(lastRoutine);

                lastRoutine = StartCoroutine(Shooting(block.fireRate));
            }
            else
            {
                if (_transformGun != null && Target != null)
                {
                    RotateToTarget();
                }

            }
        }

        public override void DoSearch()
        {
            if (!isSearch)
            {
                IsShoot = false;
                isSearch = true;
                EndCourotine(lastRoutine);
                lastRoutine = StartCoroutine(StartFindTarget(0.1f));
            }
            else
            {
                // Once IsBack is set, the gun is left as it is.
                if (_transformGun != null && !IsBack)
                {
                    RotateToForward();
                }
            }
        }

        //---------------------------------------------------------
        // COUROUTINE
        //---------------------------------------------------------
        private IEnumerator Shooting(float rateOfFire)
        {
            while (IsShoot)
            {
                // rateOfFire counts shots per minute, so 90 gives a shot every two thirds of a
                // second.
                yield return new WaitForSeconds(60 / rateOfFire);
                Shot();
            }
        }
        //---------------------------------------------------------
        // Private
        //---------------------------------------------------------
        private void Shot()
        {
            // Both failure branches return to search and leave Target as it is.
            if (Target != null && CheckTarget(Target))
            {
                if (CheckShhotAngle(Target))
                {
                    for (int i = 0; i < gunViewList.Length; i++)
                    {
                        gunViewList[i].Shot();
                    }
                    Target.GetComponent<IDamage>().OnDamage(GetDamage());
                }
                else
                {
                    SetBlockAction(BlockAction.Search);
                }
            }
            else
            {
                SetBlockAction(BlockAction.Search);
            }
        }

        private void StopAllActivities()
        {
            isActive = false;
            IsShoot = false;
            isSearch = false;

            EndCourotine(lastRoutine);
            // shotRoutine is ended separately because it is started from inside the view loop and
            // is not stored in lastRoutine.
            EndCourotine(shotRoutine);
        }
        //---------------------------------------------------------
        // VEIW MODE
        //---------------------------------------------------------
        IEnumerator StartViewMode()
        {
            float playTime = 0f;
            while (true)
            {
                // A new random length is drawn for every burst.
                playTime = UnityEngine.Random.Range(minViewPlayTime, maxViewPlayTime);
                if (block != null)
                {
                    // Without block data the loop still waits and pauses but plays no effect.
                    shotRoutine = StartCoroutine(ShootEffect(block.fireRate));
                }
                yield return new WaitForSeconds(playTime);

                // Ending the effect here keeps at most one ShootEffect running per burst.
                StopShotEffect();
                yield return new WaitForSeconds(delayViewPlay);
            }
        }

        private void StopShotEffect()
        {
            EndCourotine(shotRoutine);
        }

        IEnumerator ShootEffect(float rateOfFire)
        {
            while (true)
            {
                // Plays only the visual ViewShot on each gun at the block's fire rate; nothing is
                // damaged.
                yield return new WaitForSeconds(60 / rateOfFire);
                for (int i = 0; i < gunViewList.Length; i++)
                {
                    gunViewList[i].ViewShot();
                }
            }
        }

    }
}
