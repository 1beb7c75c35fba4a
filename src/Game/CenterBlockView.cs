/*
 * Turret behaviour for a center block, with a cosmetic firing loop. OnRun activates it in Search,
 * OnStart and OnIdle stop it, and OnView replaces any activity with StartViewMode, which fires
 * visual shots for 3 to 5 seconds and then pauses for 5. Combat follows the same pattern as the
 * bunker but uses the base rotations, so the gun swings back to its start direction while
 * searching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
	/// <summary> Вид блока с вооружением
	/// 
	/// </summary>
	public class CenterBlockView : BlockView {
		private bool isSearch;

		/// <summary>
		/// Kept apart from lastRoutine so StopAllActivities can also end the visual shot loop that
		/// StartViewMode starts.
		/// </summary>
		private Coroutine shotRoutine;

		private float maxViewPlayTime = 5f;

		private float minViewPlayTime = 3f;

		private float delayViewPlay = 5f;

		public override void OnRun() {
			isActive = true;
			IsShoot = false;
			isSearch = false;
			SetBlockAction(BlockAction.Search);
		}

		public override void OnStart() {
			StopAllActivities();
			SetBlockAction(BlockAction.Idle);
		}

		public override void OnView() {
			StopAllActivities();
			lastRoutine = StartCoroutine(StartViewMode());
		}

		public override void OnIdle() {
			StopAllActivities();
		}

		public override void DoAction() {
			if (!IsShoot && gunViewList != null && gunViewList.Length > 0) {
				isSearch = false;
				IsShoot = true;
				EndCourotine(lastRoutine);
				lastRoutine = StartCoroutine(Shooting(block.fireRate));
			} else {
				if (_transformGun != null && Target != null) {
					RotateToTarget();
				}
			}
		}

		public override void DoSearch() {
			if (!isSearch) {
				IsShoot = false;
				isSearch = true;
				EndCourotine(lastRoutine);
				lastRoutine = StartCoroutine(StartFindTarget(0.1f));
			} else {
				// Swings back toward the rest direction only until the base RotateToForward sets
				// IsBack.
				if (_transformGun != null && (!IsBack)) {
					RotateToForward();
				}
			}
		}

		IEnumerator Shooting(float rateOfFire) {
			while (IsShoot) {
				yield return new WaitForSeconds(60 / rateOfFire);
				Shot();
			}
		}

		void Shot() {
			if (Target != null && CheckTarget(Target)) {
				if (CheckShhotAngle(Target)) {
					for (int i = 0; i < gunViewList.Length; i++) {
						gunViewList[i].Shot();
					}
					Target.GetComponent<IDamage>().OnDamage(GetDamage());
				} else {
					SetBlockAction(BlockAction.Search);
				}
			} else {
				// Target is kept when it is lost; the next FindTarget replaces or clears it.
				SetBlockAction(BlockAction.Search);
			}
		}

		void _RotateToTarget() {
			Quaternion lookRotation = Quaternion.LookRotation(Target.position - _transformGun.position);
			lookRotation.z = 0f;
			lookRotation.x = 0f;
			if (_transformGun.rotation.y != lookRotation.y) {
				_transformGun.rotation = Quaternion.RotateTowards(_transformGun.rotation, lookRotation, Time.deltaTime * RotationSpeed);
				IsBack = false;
			}
		}

		void _RotateToForward() {
			Quaternion lookRotation = Quaternion.LookRotation(ForwardGunDirection);
			lookRotation.z = 0f;
			lookRotation.x = 0f;
			if (_transformGun.rotation.y != lookRotation.y) {
				_transformGun.rotation = Quaternion.RotateTowards(_transformGun.rotation, lookRotation, Time.deltaTime * RotationSpeed);
			} else {
				IsBack = true;
			}
		}

		void StopAllActivities() {
			isActive = false;
			IsShoot = false;
			isSearch = false;
			EndCourotine(lastRoutine);
			EndCourotine(shotRoutine);
		}

		IEnumerator StartViewMode() {
			float playTime = 0f;
			while (true) {
				// Each cycle draws a fresh play length from 3 to 5 seconds, for example 4.2 s of
				// visual shots.
				playTime = UnityEngine.Random.Range(minViewPlayTime, maxViewPlayTime);
				if (block != null) {
					shotRoutine = StartCoroutine(ShootEffect(block.fireRate));
				}
				yield return new WaitForSeconds(playTime);
				StopShotEffect();
				yield return new WaitForSeconds(delayViewPlay);
			}
		}

		void StopShotEffect() {
			EndCourotine(shotRoutine);
		}

		IEnumerator ShootEffect(float rateOfFire) {
			while (true) {
				// Uses the same interval as real shots, so fireRate 60 gives one ViewShot per gun
				// each second, and no damage is dealt.
				yield return new WaitForSeconds(60 / rateOfFire);
				for (int i = 0; i < gunViewList.Length; i++) {
					gunViewList[i].ViewShot();
				}
			}
		}

	}
}
