/*
 * Controls a block with guns that, once attack mode starts, alternates between searching for
 * targets and firing at them. DoSearch starts a target-polling coroutine and levels the gun.
 * DoAction starts a firing loop and turns the gun toward the target. Shot falls back to search
 * when the target is lost or out of angle. OnStart stops everything and returns the block to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{

    public class FlyBlockView : BlockView
	{
        private bool isSearch;
        //---------------------------------------------------------
        // CLASS SPEC
        //---------------------------------------------------------

        public override void OnAttack()
        {
            isActive = true;
            // Both flags are cleared so the first DoSearch after attack runs its start step.
            IsShoot = false;
            isSearch = false;
            SetBlockAction(BlockAction.Search);
        }

        public override void OnStart()
        {
            StopAllActivities();
            SetBlockAction(BlockAction.Idle);
        }


        public override void DoAction()
        {
            // The first call starts the firing loop at block.fireRate; later calls, while IsShoot
            // holds, only turn the gun.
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
                RotateToForward();
            }
        }

        //---------------------------------------------------------
        // COUROUTINE
        //---------------------------------------------------------
        private IEnumerator Shooting(float rateOfFire)
        {
            while (IsShoot)
            {
                // The wait is 60 / rateOfFire seconds, so rateOfFire is shots per minute: 30 gives
                // one shot every 2 seconds.
                yield return new WaitForSeconds(60 / rateOfFire);
                Shot();
            }
        }
        //---------------------------------------------------------
        // Private
        //---------------------------------------------------------
        private void Shot()
        {
            // A lost or invalid target clears Target while a bad angle keeps it; both cases go
            // back to search.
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
                Target = null;
                SetBlockAction(BlockAction.Search);
            }
        }

        private void RotateToTarget()
        {
            Vector3 targetDirection = Target.position - _transformGun.position;
            // Flattening y keeps the gun turning in the horizontal plane only.
            targetDirection.y = 0;
            // RotateTowards takes radians, so RotationSpeed acts as radians per second here.
            float maxRadiansDelta = RotationSpeed * Time.deltaTime;
            Vector3 tmpDirection = Vector3.RotateTowards(_transformGun.forward, targetDirection, maxRadiansDelta, 0f);
            _transformGun.rotation = Quaternion.LookRotation(tmpDirection);
        }

        private void RotateToForward()
        {
            // Aims at the gun's own forward with y removed, which brings the gun back to level
            // while keeping its heading.
            Vector3 targetDirection = _transformGun.forward;
            targetDirection.y = 0;
            float maxRadiansDelta = RotationSpeed * Time.deltaTime;
            Vector3 tmpDirection = Vector3.RotateTowards(_transformGun.forward, targetDirection, maxRadiansDelta, 0f);
            _transformGun.rotation = Quaternion.LookRotation(tmpDirection);
        }

        private void StopAllActivities()
        {
            isActive = false;
            IsShoot = false;
            isSearch = false;
            EndCourotine(lastRoutine);

        }
    }
}
