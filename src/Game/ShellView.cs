/*
 * A pooled shell casing. UsedStart flings it with a random force and spin, then Fade waits
 * lifetime seconds, fades its material to clear and returns it to the shell pool. IsUsed and
 * SetUsing hold the flag the pool reads through IPoolingItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class ShellView : mvc.View , IPoolingItem
    {
        public Rigidbody myRigidbody;
        public float forceMin;
        public float forceMax;
        public float lifetime = 4f;
        private float fadetime = 2f;
        public GameObject mesh;

        private bool isUsing = false;

        private Transform _transform;

        private void Start()
        {

        }

        IEnumerator Fade()
        {
            yield return new WaitForSeconds(lifetime);
            float percent = 0;
            // With fadetime 2, fadeSpeed is 0.5 per second, so percent reaches 1 and the fade ends
            // after about 2 s.
            float fadeSpeed = 1 / fadetime;
            // Renderer.material gives this renderer its own material instance, so fading one shell
            // leaves the other shells' colors alone.
            Material mat = mesh.GetComponent<Renderer>().material;
            Color initialColour = mat.color;
            while (percent < 1)
            {
                percent += Time.deltaTime * fadeSpeed;
                mat.color = Color.Lerp(initialColour, Color.clear, percent);
                yield return null;
            }
            GameManeger.Instance.mainApp.gameController.shellPool.ReturnToPool(this);
        }

        public bool IsUsed()
        {
            return isUsing;
        }

        public void SetUsing(bool inIsUsed)
        {
            isUsing = inIsUsed;
        }

        public Transform GetTransform()
        {
            // The transform is cached on first use, since there is no Awake to do it.
            if (_transform == null)
            {
                _transform = transform;
            }
            return _transform;
        }

        public void UsedStart()
        {
            float randomFoce = Random.Range(forceMin, forceMax);
            myRigidbody.AddForce(GetTransform().right * randomFoce);
            myRigidbody.AddTorque(Random.insideUnitSphere * randomFoce);
            StartCoroutine(Fade());
        }

        public void UsedEnd()
        {

        }
    }
}
