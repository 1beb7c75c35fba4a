/*
 * A falling shape that explodes. SetInfo gives it a target transform and starts MoveDown, which
 * lowers it at speed units per second until it reaches the target's height. It then plays the
 * sound, spawns every effect for 3 s and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class ShapeExplossionView : mvc.View
    {
        public GameObject[] explossionEffect;
        public AudioClip explessionAudio;

        private Transform endPoint;
        private Transform _transform;

        private float speed = 30f;

        private void Awake()
        {
            _transform = transform;
        }

        private void Start()
        {
            
        }

        public void SetInfo(Transform inEndPoint)
        {
            endPoint = inEndPoint;
            StartCoroutine(MoveDown());
        }

        IEnumerator MoveDown()
        {
            float delay = 0.01f;
            // If it starts at or below the target's y, the loop is skipped and it explodes at
            // once.
            while (_transform.position.y > endPoint.position.y)
            {
                // Each step moves by speed * Time.deltaTime of the frame it resumes on, after a
                // wait of at least 0.01 s.
                _transform.position = _transform.position + Vector3.down * speed * Time.deltaTime;
                yield return new WaitForSeconds(delay);
            }
            GameManeger.Instance.mainApp.audioManager.PlaySound(explessionAudio, _transform.position);
            foreach (GameObject effect in explossionEffect)
            {
                Destroy(Instantiate(effect, _transform.position, Quaternion.Euler(-90, 0, 0)), 3f);
            }            
            Destroy(gameObject);
            
        }
    }

}
