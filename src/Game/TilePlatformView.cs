/*
 * Animates a platform tile rising into place. A start call records the tile's local position,
 * drops it three units below, and sets a speed and direction. Update then moves it each frame
 * until its height passes the recorded one, and snaps it back exactly. A caller can also swap the
 * mesh's material.
 */
using System;
using UnityEngine;
using mvc;
using Common;

namespace Game
{
    public class TilePlatformView : View
    {
        // Инициализация переменных
        public GameObject mesh;
        Transform _transform;

        bool isUp;
        Vector3 startPosition = Vector3.zero;
        float upSpeed = 1f;
        Vector3 direction = Vector3.zero;

        #region UNITY METHODS
        void Awake()
        {
            _transform = transform;           
        }

        public void SetMaterial(Material inMat)
        {
            if (inMat != null)
            {
                // A null material keeps the current one; assigning .material gives this renderer
                // its own material instance.
                mesh.GetComponent<Renderer>().material = inMat;
            }
        }

        public void StartTileMove()
        {
            startPosition = _transform.localPosition;
            _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y - 3f, _transform.localPosition.z);
            // Units per second, so the 3-unit rise takes between 1 and 1.5 seconds.
            upSpeed = UnityEngine.Random.Range(2f, 3f);
            direction = Vector3.up;
            isUp = true;
        }

        public void StartBordureMove(PlatformOrientation orientation)
        {
            startPosition = _transform.localPosition;
            _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y - 3f, _transform.localPosition.z);
            // Bordures rise more slowly, 1 to 2 units per second, moving along their own right or
            // left axis.
            upSpeed = UnityEngine.Random.Range(1f, 2f);

            if(orientation == PlatformOrientation.Right)
            {
                direction = Vector3.right;
            }
            else
            {
                direction = Vector3.left;
            }
            isUp = true;
        }

        void Update()
        {
            if (isUp)
            {
                // Translate works in the tile's own axes, so the y test below ends the move only
                // once that axis has carried the local height above the start.
                _transform.Translate(direction * Time.deltaTime * upSpeed);
                if (_transform.localPosition.y > startPosition.y)
                {
                    _transform.localPosition = startPosition;
                    isUp = false;
                }
            }
        }
        #endregion
    }
}
