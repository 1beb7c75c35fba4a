/*
 * Drives the main camera in two modes chosen by SetTarget: Update either eases the camera toward a
 * target at a fixed offset or only turns it to face the target. Shake jitters the camera's local
 * position for a set time. Update, SetTarget and the shake coroutine share the follow flags, the
 * remembered start position and the position saved before a shake.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Game
{
	public class MainCameraView : mvc.View
	{
		public Transform targetTransform;
		public Camera mainCamera;

		private Transform _transform;

		private bool isFollow = false;      
		private bool isRotation = false;

		public float rotationSpeed = 2f;
		private Vector3 startPosition = Vector3.zero;

		private Vector3 followDistance = Vector3.zero;

		private Coroutine lastRoutine = null;
		private Vector3 originalPos = Vector3.zero;
		private bool isShake = false;

		void Awake()
		{
			_transform = transform;

			startPosition = _transform.position;
		}      

		void Start()
		{
		}

		void Update()
		{
			if (isFollow && targetTransform != null)
			{
				if (isRotation)
				{
					transform.LookAt (targetTransform);
				}
				else 
				{                    
					// Each frame the camera moves a fraction Time.deltaTime * 3 of the remaining
					// gap, so at 60 fps it covers about 5% per frame and eases in rather than
					// snapping.
					_transform.position = Vector3.Lerp(_transform.position, 
					                                  targetTransform.position - followDistance, Time.deltaTime * 3);   
				} 
			}
		}

		public void SetInfo(CameraClearFlags clearFlag)
		{
			// This clears following without moving the camera back to startPosition, unlike
			// SetTarget with follow set to false.
			targetTransform = null;
			isFollow = false;

			mainCamera.clearFlags = clearFlag;
		}

		public void SetPosition(Vector3 inPosition)
		{
			_transform.position = inPosition;
		}

		public void SetRotation(Vector3 inRotation)
		{
			_transform.rotation = Quaternion.Euler(inRotation);
		}

		public void SetZoom()
		{
			mainCamera.fieldOfView = 60;
			mainCamera.orthographicSize = 5f;
		}

		#region shake
		public void StartShake(float duration, float magnitude)
		{
			EndCourotine(lastRoutine);
			// A shake cut off here first puts the camera back where it started.
			if (isShake)
				_transform.localPosition = originalPos;
			lastRoutine = StartCoroutine(Shake(duration, magnitude));			
		}

		public void SetTarget(bool follow, Transform target, bool inIsRotation)
		{
			if (follow != isFollow)
			{
				// The position only changes when the mode changes: entering follow records where
				// the camera is, and leaving follow snaps it back there.
				if(follow)
					startPosition = _transform.position;
				else 
					_transform.position = startPosition;
			}

			isFollow = follow;
			targetTransform = target;

			if (targetTransform != null)
			{
				// The offset is taken when the target is set, so following keeps the camera's
				// current placement relative to the target.
				followDistance = targetTransform.position - _transform.position;
			}

			isRotation = inIsRotation;
		}

		private IEnumerator Shake(float duration, float magnitude)
		{
			originalPos = _transform.localPosition;
			isShake = true;

			float elapsed = 0.0f;

			while (elapsed < duration)
			{
				// Each frame the local x and y become random values between -magnitude and
				// magnitude, while z keeps its saved value.
				float x = UnityEngine.Random.Range(-1f, 1f) * magnitude;
				float y = UnityEngine.Random.Range(-1f, 1f) * magnitude;

				_transform.localPosition = new Vector3(x, y, originalPos.z);

				elapsed += Time.deltaTime;

				yield return null;
			}

			_transform.localPosition = originalPos;
			isShake = false;
		}
		#endregion
	}
}
