using System.Collections;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Muzzle flash of a gun: each Activate shows the flash object for flashTime seconds; a shot
    /// during a flash starts it again.
    /// </summary>
    public class MuzzleFlashView : mvc.View
    {
        public GameObject flashObject;
        public float flashTime = 0.05f;

        private Coroutine lastRoutine = null;

        private void Awake()
        {
            flashObject.SetActive(false);
        }

        public void Activate()
        {
            EndCourotine(lastRoutine);
            lastRoutine = StartCoroutine(Flash());
        }

        IEnumerator Flash()
        {
            flashObject.SetActive(true);
            yield return new WaitForSeconds(flashTime);
            flashObject.SetActive(false);
        }
    }
}
