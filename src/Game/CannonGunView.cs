/*
 * Gives the cannon a recoil kick. Each shot snaps the gun back to its rest position and pushes it
 * back along local -Z by recoil. Update then eases it home every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class CannonGunView : GunView
    {
        private bool isReturn = false;
        private void Update()
        {
            if (isReturn)
            {
                // Lerp with Time.deltaTime * 3 closes a fraction of the gap each frame; at 60 fps
                // with recoil 0.5, the first frame brings it from 0.5 to 0.475 behind the rest
                // position.
                _transform.localPosition = Vector3.Lerp(_transform.localPosition, startPosition, Time.deltaTime * 3);
            }
        }

        public override void ShotAnimation()
        {
            isAnimating = false;
            isReturn = false;
            EndCourotine(lastRoutine);
            // Snapping back before the kick keeps rapid shots from stacking their recoil.
            _transform.localPosition = startPosition;
            GunAnimation();
        }

        IEnumerator GunAnimationC()
        {
            _transform.localPosition = _transform.localPosition + Vector3.back * recoil;
            yield return new WaitForSeconds(recoilDelay);
            isReturn = true;
        }

        private void GunAnimation()
        {
            _transform.localPosition = _transform.localPosition + Vector3.back * recoil;
                isReturn = true;
        }     
    }
}
