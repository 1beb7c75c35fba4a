/*
 * Runs a drone block in one of two roles chosen by dronType. An Attack drone searches for targets,
 * turns its gun and fires on a timer. A Collector drone flies to nearby drops, hands them to
 * numaView on contact and flies back home. Behaviour moves through the inherited block actions:
 * DoSearch, DoAction and DoReturn each run a start step on their first call, guarded by the
 * isSearch, IsShoot and isReturn flags, and a movement step on later calls. Each start step ends
 * lastRoutine before starting another coroutine, so a new search or shooting coroutine replaces
 * the previous one.
 */
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{

    public class DronView : BlockView, IDamage
    {
        /// <summary>
        /// Collider tags the trigger handler checks: drops for a Collector, enemies for any other
        /// role.
        /// </summary>
        public string dropTag = "drop";
        public string enemyTag = "enemy";
        public GameObject deathEffects;
        public DronType dronType;


        /// <summary>
        /// View mode plays shot effects for a random 3 to 5 seconds, then pauses 5 seconds before
        /// the next burst.
        /// </summary>
        private float maxViewPlayTime = 5f;
        private float minViewPlayTime = 3f;
        private float delayViewPlay = 5f;

        /// <summary>
        /// Home position in local space, taken in Start; DoSearch and DoReturn move the drone back
        /// toward it.
        /// </summary>
        private Vector3 startPosition = Vector3.zero;
        private bool isSearch;
        private bool isReturn;
        /// <summary>
        /// Set on the first lethal hit, so further hits before the object is destroyed do not run
        /// OnDead again.
        /// </summary>
        private bool isDead;

        private Coroutine shotRoutine;



        //---------------------------------------------------------
        // UNITY
        //---------------------------------------------------------
        private void Start()
        {
            // The base Start runs first; the home position is recorded after it.
            base.Start();
            startPosition = _Transform.localPosition;
        }


        public override void SetInfo(Block inBlock)
        {
            base.SetInfo(inBlock);
            // Copies the view's role into the block data, which the trigger, action and search
            // handlers read.
            block.droneType = dronType;
        }

        private void OnTriggerEnter(Collider collider)
        {
            if (block.droneType == DronType.Collector)
            {
                if (collider.CompareTag(dropTag))
                {
                    DropView dropView = collider.gameObject.GetComponent<DropView>();
                    if (dropView != null)
                    {
                        // The drop goes to numaView and the drop object removes itself; the drone
                        // then clears its target and heads home.
                        GameManeger.Instance.mainApp.gameController.numaView.AddDrop(dropView.drop);
                        dropView.OnPutDrop();

                        Target = null;
                        SetBlockAction(BlockAction.Return);
                    }
                }
            }
            else
            {
                if (collider.CompareTag(enemyTag))
                {
                    EnemyView enemy = collider.gameObject.GetComponent<EnemyView>();
                    if (enemy != null)
                    {
                        // Contact with an enemy hurts the drone by the enemy's collision damage
                        // and kills the enemy, whether or not the drone survives.
                        OnDamage(enemy.GetCollisionDamage());
                        enemy.OnDead();
                    }
                }
            }
        }


        //---------------------------------------------------------
        // CLASS SPEC
        //---------------------------------------------------------
        public override void OnRun()
        {
            isActive = true;
            IsShoot = false;
            isSearch = false;

            // Clearing isSearch makes the next DoSearch run its start step.
            SetBlockAction(BlockAction.Search);
        }

        public override void OnStart()
        {
            StopAllActivities();
            SetBlockAction(BlockAction.Idle);
        }

        public override void OnView()
        {
            StopAllActivities();
            // Previews the drone with the cosmetic shooting loop; StopAllActivities first ends any
            // search, shooting or effect coroutine.
            lastRoutine = StartCoroutine(StartViewMode());
        }

        public override void OnIdle()
        {
            StopAllActivities();

        }

        public override void DoAction()
        {
            switch (block.droneType)
            {
                case DronType.Attack:
                    {
                        // The first call starts the firing loop; while IsShoot stays true, later
                        // calls only turn the gun toward the target.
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
                    break;
                case DronType.Collector:
                    {
                        // The first call only ends the search coroutine; later calls move the
                        // drone toward the target in world space at block.speed units per second.
                        if (!IsShoot)
                        {
                            isSearch = false;
                            isReturn = false;
                            IsShoot = true;
                            EndCourotine(lastRoutine);                          
                        }
                        else
                        {
                            if (Target != null)
                            {
                                _Transform.position = Vector3.MoveTowards(_Transform.position, Target.position, Time.deltaTime * block.speed);
                            }
                            else
                            {
                                // The drop was taken before the drone reached it.
                                SetBlockAction(BlockAction.Search);
                            }
                        }
                    }
                    break;
            }
        }

        public override void DoSearch()
        {
            // An Attack drone starts polling for targets every 0.1 seconds. Once isSearch is set,
            // it turns the gun back to forward until IsBack reports that it has arrived.
            if (block.droneType == DronType.Attack)
            {
                if (!isSearch)
                {
                    IsShoot = false;
                    isReturn = false;
                    isSearch = true;
                    EndCourotine(lastRoutine);
                    lastRoutine = StartCoroutine(StartFindTarget(0.1f));
                }
                else
                {
                    if (_transformGun != null && !IsBack)
                    {
                        RotateToForward();
                    }
                }
            }
            else if (block.droneType == DronType.Collector)
            {
                // A Collector polls for drops every 0.1 seconds and meanwhile eases back toward
                // home. Lerp by deltaTime * speed slows the drone as it nears that position.
                if (!isSearch)
                {
                    IsShoot = false;
                    isReturn = false;
                    isSearch = true;
                    EndCourotine(lastRoutine);
                    lastRoutine = StartCoroutine(StartFindDrop(0.1f));
                }
                else
                {
                    _Transform.localPosition = Vector3.Lerp(_Transform.localPosition, startPosition, Time.deltaTime * block.speed);
                }                
            }
        }

        public override void DoReturn()
        {
            // The first call ends the running coroutine. Later calls step toward home at
            // block.speed and, on reaching it exactly, clear the target and search again.
            if (!isReturn)
            {
                IsShoot = false;
                isSearch = false;
                isReturn = true;
                EndCourotine(lastRoutine);
            }
            else
            {
                _Transform.localPosition = Vector3.MoveTowards(_Transform.localPosition, startPosition, Time.deltaTime * block.speed);
                // MoveTowards lands exactly on its goal when the remaining distance is within one
                // step, so this equality is reached.
                if (_Transform.localPosition == startPosition)
                {
                    Target = null;
                    SetBlockAction(BlockAction.Search);
                }

            }
        }

        public void OnDamage(Damage inDamage)
        {
            if (!isDead)
            {
                // Health is reduced even below zero; reaching zero or less counts as death.
                block.health -= inDamage.value;

                if (block.health <= 0)
                {
                    isDead = true;
                    OnDead();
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
                // rateOfFire is read as shots per minute, so 120 gives a shot every 0.5 seconds.
                // The loop ends at the first wait after IsShoot turns false.
                yield return new WaitForSeconds(60 / rateOfFire);
                Shot();
            }
        }
        //---------------------------------------------------------
        // Private
        //---------------------------------------------------------
        private void Shot()
        {
            // A missing or invalid target clears Target and returns to search. A target outside
            // the shot angle keeps Target but also returns to search.
            if (Target != null && CheckTarget(Target))
            {
                if (CheckShhotAngle(Target))
                {
                    for (int i = 0; i < gunViewList.Length; i++)
                    {
                        gunViewList[i].Shot();
                    }
                    // Damage is applied once per volley, however many guns fire.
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

        private void _RotateToTarget()
        {
            Quaternion rotTarget = Quaternion.LookRotation(Target.position - _transformGun.position);

            // Zeroing the x and z components leaves only the yaw part of the rotation.
            rotTarget.z = 0;
            rotTarget.x = 0;

            // The gun turns by at most RotationSpeed degrees per second until the y components
            // match.
            if (_transformGun.rotation.y != rotTarget.y)
            {

                _transformGun.rotation = Quaternion.RotateTowards(_transformGun.rotation, rotTarget, Time.deltaTime * RotationSpeed);
                IsBack = false;
            }
        }

        private void _RotateToForward()
        {
            Quaternion rotTarget = Quaternion.LookRotation(ForwardGunDirection);

            rotTarget.z = 0;
            rotTarget.x = 0;

            if (_transformGun.rotation.y != rotTarget.y)
            {
                _transformGun.rotation = Quaternion.RotateTowards(_transformGun.rotation, rotTarget, Time.deltaTime * RotationSpeed);
            }
            else
            {
                // IsBack tells DoSearch that the gun is back at forward, so it stops turning.
                IsBack = true;
            }
        }

        private void StopAllActivities()
        {
            isActive = false;
            IsShoot = false;
            isSearch = false;

            EndCourotine(lastRoutine);
            EndCourotine(shotRoutine);
        }

        //---------------------------------------------------------
        // VEIW MODE
        //---------------------------------------------------------
        IEnumerator StartViewMode()
        {
            // Only Attack drones play the effect; for other roles this coroutine ends at once.
            if (block != null && block.droneType == DronType.Attack)
            {
                float playTime = 0f;
                while (true)
                {
                    playTime = UnityEngine.Random.Range(minViewPlayTime, maxViewPlayTime);
                    if (block != null)
                    {
                        // The handle is kept so StopShotEffect and StopAllActivities can end the
                        // effect loop; lastRoutine holds this outer loop.
                        shotRoutine = StartCoroutine(ShootEffect(block.fireRate));
                    }
                    yield return new WaitForSeconds(playTime);

                    StopShotEffect();
                    yield return new WaitForSeconds(delayViewPlay);
                }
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
                yield return new WaitForSeconds(60 / rateOfFire);
                // Cosmetic only: ViewShot is called on each gun and no target is damaged.
                for (int i = 0; i < gunViewList.Length; i++)
                {
                    gunViewList[i].ViewShot();
                }
            }
        }

        private void OnDead()
        {
            float timeDestoy = 3f;
            // The effect spawns one unit above the drone under the app's temp folder and is
            // removed after 3 seconds; the drone object is destroyed too.
            GameObject effect = Instantiate(deathEffects, _Transform.position + Vector3.up, Quaternion.Euler(-90, 0, 0), GameManeger.Instance.mainApp.tempFolder);
            Destroy(effect, timeDestoy);
            Destroy(gameObject);
        }
        //---------------------------------------------------------
        // DropCollector
        //---------------------------------------------------------
        public IEnumerator StartFindDrop(float delay)
        {
            while (true)
            {
                FindDrop();
                if (Target != null)
                {
                    // Stops polling as soon as FindDrop has picked a target.
                    yield break;
                }
                yield return new WaitForSeconds(delay);
            }
        }

        private void FindDrop()
        {
            List<Transform> listTarget = new List<Transform>();

            // Only colliders on targetMask within block.radius count.
            Collider[] inRange = Physics.OverlapSphere(_Transform.position, block.radius, targetMask);

            for (int i = 0; i < inRange.Length; i++)
            {
                listTarget.Add(inRange[i].transform);
            }

            Help.Instance.OrderTransformByDistance(listTarget, _Transform.position);

            if (listTarget != null && listTarget.Count > 0)
            {
                // The pick is random among the nearest MaxRangeCount candidates: with 5 in range
                // and a cap of 3, one of the three closest is chosen.
                int nearestCount = listTarget.Count < MaxRangeCount ? listTarget.Count : MaxRangeCount;
                Target = listTarget[UnityEngine.Random.Range(0, nearestCount)];
                SetBlockAction(BlockAction.Active);
            }
            else
            {
                Target = null;
                SetBlockAction(BlockAction.Search);
            }
        }
    }
}
