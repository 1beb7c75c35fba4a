/*
 * Keeps one randomly chosen enemy walking a loop of waypoints. SetInfo clears old enemies, picks a
 * new speed and spawns an enemy at a random waypoint. A coroutine then repeatedly turns the enemy
 * toward the next waypoint and walks it there, switching its actor state between Stand and Travel.
 * CheckEnemy, polled from outside, spawns a fresh enemy and restarts the walk once the current
 * view is gone; the coroutines end their loops when enemyView becomes null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mvc;
using Common;

namespace Game
{
    public class TravelTrack : View
    {
        // Инициализация переменных
        public Transform[] enemyPoints;
        public Transform enemyFolder;
        public EnemyType enemyType;

        /// <summary>
        /// Units per second while walking; SetInfo replaces it with a random 3 to 5.
        /// </summary>
        float travelSpeed = 5f;
        /// <summary>
        /// Degrees per second for turning toward the next waypoint.
        /// </summary>
        float rotatingSpeed = 1000f;
        int currentIndex = 0;

        EnemyView enemyView;
        Coroutine lastRoutine;

        #region UNITY METHODS
        // Use this for initialization
        void Start()
        {
        }
        #endregion

        public void SetInfo()
        {
            // Removes any enemy left from a previous run before a new one is spawned.
            Singleton<Help>.Instance.ClearChildObjects(enemyFolder);
            travelSpeed = UnityEngine.Random.Range(3f, 5f);
            EndCourotine(lastRoutine);
            SetTravelStartPosition();
        }

        public void CheckEnemy()
        {
            // Unity's == reports a destroyed object as null, so this also fires once the enemy has
            // been destroyed.
            if(enemyView == null)
            {
                EndCourotine(lastRoutine);
                SetTravelStartPosition();
            }
        }

        void SetTravelStartPosition()
        {
            // Integer Range excludes its upper bound, giving an index from 0 to Length - 1.
            currentIndex = UnityEngine.Random.Range(0, enemyPoints.Length);
            List<Enemy> enemyList = Singleton<GameManeger>.Instance.GetEnemyListByType(enemyType);
            // A random enemy of enemyType; an empty list makes this index throw.
            Enemy enemy = enemyList[UnityEngine.Random.Range(0, enemyList.Count)];
            // The tier is set on the picked list entry itself, before GetClone is called.
            enemy.tier = 1;
            enemy = enemy.GetClone();
            enemyView = CreateEnemy(enemy);
            enemyView.SetClickable(true);
            // The handle is kept so SetInfo and CheckEnemy can stop this walk before starting
            // another.
            lastRoutine = StartCoroutine(EnemyTravel());
        }

        IEnumerator EnemyTravel()
        {
            float delay = 1f;
            while (enemyView != null)
            {
                // The enemy spawns on currentIndex, so advancing first makes the first target the
                // following waypoint.
                SetNextCurrentPoint();
                enemyView.SetState(ActorState.Stand);
                yield return RotateToNextPoint();
                enemyView.SetState(ActorState.Travel);
                yield return MoveToNextPoint();
                enemyView.SetState(ActorState.Stand);
            }
        }        

        void SetNextCurrentPoint()
        {
            // Wraps around; with three waypoints the index runs 0, 1, 2, 0.
            currentIndex++;
            if(currentIndex >= enemyPoints.Length)
            {
                currentIndex = 0;
            }
        }

        IEnumerator MoveToNextPoint()
        {
            float delay = .03f;
            // Steps every .03 seconds by Time.deltaTime times travelSpeed, ending once the enemy
            // sits on the waypoint.
            while (enemyView != null && enemyView._Transform.localPosition != enemyPoints[currentIndex].localPosition)
            {
                enemyView._Transform.localPosition = Vector3.MoveTowards(enemyView._Transform.localPosition, enemyPoints[currentIndex].localPosition, Time.deltaTime * travelSpeed);
                yield return new WaitForSeconds(delay);
            }
        }

        IEnumerator RotateToNextPoint()
        {
            float delay = .03f;
            bool isExit = false;
            while (enemyView != null && !isExit)
            {
                Quaternion rotationToDir = Quaternion.LookRotation(enemyPoints[currentIndex].localPosition - enemyView._Transform.localPosition);
                // Turning ends within 5 degrees of the target facing, so the walk starts with a
                // small leftover angle.
                if (Quaternion.Angle(enemyView._Transform.localRotation, rotationToDir) > 5f)
                {
                    enemyView._Transform.localRotation = Quaternion.RotateTowards(enemyView._Transform.localRotation, rotationToDir, Time.deltaTime * rotatingSpeed);
                }
                else
                {
                    isExit = true;
                }
                yield return new WaitForSeconds(delay);
            }
        }

        EnemyView CreateEnemy(Enemy enemy)
        {
            EnemyView enemyView = null;
            if (enemy != null)
            {
                // With worldPositionStays true, the prefab keeps its world pose when parented; the
                // next lines then place it on the current waypoint and set it to Stand.
                GameObject enemyObj = Instantiate(Singleton<GameManeger>.Instance.GetAppPrefab(enemy.prefab), enemyFolder, true);
                enemyView = enemyObj.GetComponent<EnemyView>();
                enemyView.SetInfo(enemy);
                enemyView._Transform.localPosition = enemyPoints[currentIndex].localPosition;
                enemyView.SetState(ActorState.Stand);
            }

            return enemyView;
        }
    }
}
