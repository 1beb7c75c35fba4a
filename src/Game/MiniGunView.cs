/*
 * Gun view whose shot animation spins rotateTransform around its forward axis instead of playing a
 * single recoil.
 */
using mvc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Game
{
    public class MiniGunView : GunView
    {
        #region Construct

        public MiniGunView() {
        }
        #endregion
        #region Functions
        void Update()
        {
            if(isAnimating)
            {
            }
        }
        public override void ShotAnimation()
        {
            // Stops the previous spin first, so a new shot restarts the animation instead of
            // running two at once.
            EndCourotine(lastRoutine);
            lastRoutine = StartCoroutine(GunAnimation());
        }       
        IEnumerator GunAnimation()
        {
            // Fifteen 20-degree steps make 300 degrees per shot, with recoilDelay seconds between
            // steps.
            for(int i = 0; i< 15; i++)
            {
                rotateTransform.RotateAround(rotateTransform.position, rotateTransform.forward, 20f);
                yield return new WaitForSeconds(recoilDelay);
            }
        }
        #endregion
    }
}
