/*
 * Plays and stops the particle systems on the mazzless objects to show the drive block moving. Run
 * and Travel start them, Idle and Start stop them, and View runs a loop that plays them for 1 to 2
 * seconds and then pauses for 10.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
	/// <summary> Вид блока с вооружением
	/// 
	/// </summary>
	public class DriveBlockView : BlockView {

		public GameObject[] mazzless;

		private float maxViewPlayTime = 2f;

		private float minViewPlayTime = 1f;

		private float delayViewPlay = 10f;

		public override void OnIdle() {
			
			StopAllActivities();
		}

		public override void OnRun() {
			StopAllActivities();
			PlayDrivingEffect();
		}

		public override void OnTravel() {
			StopAllActivities();
			PlayDrivingEffect();
		}

		public override void OnView() {
			StopAllActivities();
			lastRoutine = StartCoroutine(StartViewMode());
		}

		public override void OnStart() {
			
			StopAllActivities();
		}

		void PlayDrivingEffect() {
			if (mazzless != null && mazzless.Length > 0) {
				for (int i = 0; i < mazzless.Length; i++) {
					// Each entry must carry a ParticleSystem component.
					mazzless[i].GetComponent<ParticleSystem>().Play();
				}
			}
		}

		void StopDrivingEffect() {
			if (mazzless != null && mazzless.Length > 0) {
				for (int i = 0; i < mazzless.Length; i++) {
					mazzless[i].GetComponent<ParticleSystem>().Stop();
				}
			}
		}

		void StopAllActivities() {
			isActive = false;
			// The view loop is ended before the particles are stopped, so it cannot restart them.
			EndCourotine(lastRoutine);
			StopDrivingEffect();
		}

		IEnumerator StartViewMode() {
			float playTime = 0f;
			while (true) {
				playTime = UnityEngine.Random.Range(minViewPlayTime, maxViewPlayTime);
				PlayDrivingEffect();
				yield return new WaitForSeconds(playTime);
				StopDrivingEffect();
				yield return new WaitForSeconds(delayViewPlay);
			}
		}
	}
}
