/*
 * Base view for a mounted gun. A shot plays a random sound, fires the muzzle flash, runs the
 * recoil hook and now and then drops a pooled shell casing. Awake records the rest position that
 * subclasses return to, and a listening point 20 units ahead that ViewShot uses instead of the
 * gun's own position. Shot and ViewShot call the same three virtual steps in the same order, so
 * subclasses change the behavior by overriding them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class GunView : mvc.View
    {
        public MuzzleFlashView muzzleflash;
        public Transform shell;
        public Transform shellHole;
        private int shellCount = 0;
        public Transform rotateTransform;

        public AudioClip[] shotSound;

        [HideInInspector]
        public Coroutine lastRoutine = null;
        [HideInInspector]
        public Transform _transform;
        [HideInInspector]
        public bool isAnimating = false;
        
        public int shellLimit = 3;
        public float recoil = 0.5f;
        public float recoilDelay = 0.05f;

        [HideInInspector]
        public Vector3 startPosition = Vector3.zero;
        private Vector3 viewPosition = Vector3.zero;

        private void Awake()
        {
            _transform = transform;
            // startPosition is local and is read by subclasses for recoil; it is captured once, so
            // moving the gun later keeps the old rest point.
            startPosition = _transform.localPosition;
            viewPosition = _transform.position + Vector3.forward * 20;
        }

        private void Start()
        {

        }

        public virtual void Shot()
        {
            if(shotSound != null && shotSound.Length > 0)
            {
                // Random.Range with ints excludes the upper bound, so every clip index it returns
                // is valid.
                GameManeger.Instance.mainApp.audioManager.PlaySound(shotSound[Random.Range(0, shotSound.Length)], _transform.position);
            }
            MazzleAnimation();
            ShotAnimation();
            CreateShell();
        }

        public virtual void ViewShot()
        {
            if (shotSound != null && shotSound.Length > 0)
            {
                GameManeger.Instance.mainApp.audioManager.PlaySound(shotSound[Random.Range(0, shotSound.Length)], viewPosition);
            }
            MazzleAnimation();
            ShotAnimation();
            CreateShell();
        }

        public virtual void ShotAnimation()
        {
            isAnimating = true;
        }

        public virtual void MazzleAnimation()
        {
            // muzzleflash has no null check here, so it must be assigned.
            muzzleflash.Activate();
        }

        public virtual void CreateShell()
        {
            if (shell != null && shellHole != null)
            {
                // Shells drop only every few shots. With shellLimit 3, the count runs 1, 2, 3, 4
                // over the first four shots; the fifth shot spawns a shell and resets the count,
                // and from then on every fourth shot spawns one. The counter resets even when the
                // pool returns no item.
                if (shellCount > shellLimit)
                {
                    IPoolingItem shellItem = GameManeger.Instance.mainApp.gameController.shellPool.GetPoolItem();
                    if(shellItem != null)
                    {
                        shellItem.GetTransform().parent = GameManeger.Instance.mainApp.shellFolder;
                        shellItem.GetTransform().position = shellHole.position;
                        shellItem.GetTransform().rotation = shellHole.rotation;
                        shellItem.UsedStart();
                    }
                    shellCount = 0;
                }
                shellCount++;
            }
        }

        public virtual void StartShot()
        {

        }

        public virtual void StopShot()
        {

        }

        IEnumerator Shooting(float rateOfFire)
        {
            bool canShoot = false;
            while (!canShoot)
            {
                yield return new WaitForSeconds(60f / rateOfFire);
                Shot();
            }
        }
    }
}
