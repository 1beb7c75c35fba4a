/*
 * Turret behaviour for a bunker block: OnAttack activates it in Search, and OnStart stops
 * everything and leaves it idle. DoSearch starts the target-polling coroutine once, and DoAction
 * starts one Shooting coroutine. Both are kept in lastRoutine, so switching between them replaces
 * the running one. The private rotations here turn the gun by vectors flattened to the horizontal.
 */
using System.Collections;
using UnityEngine;
namespace Game {
	/// <summary> Вид блока с вооружением
	/// 
	/// </summary>
	public class BunkerBlockView : BlockView {
		private bool isSearch;

		public override void OnAttack() {
			isActive = true;
			IsShoot = false;
			isSearch = false;
			SetBlockAction(BlockAction.Search);
		}

		public override void OnStart() {
			StopAllActivities();
			SetBlockAction(BlockAction.Idle);
		}

		public override void DoAction() {
			// The first Active frame starts firing; later frames only aim, because IsShoot stays
			// true.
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
				RotateToForward();
			}
		}

		IEnumerator Shooting(float rateOfFire) {
			while (IsShoot) {
				// Example: fireRate 120 waits 0.5 s before each shot.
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
					// The target must carry an IDamage component.
					Target.GetComponent<IDamage>().OnDamage(GetDamage());
				} else {
					SetBlockAction(BlockAction.Search);
				}
			} else {
				Target = null;
				SetBlockAction(BlockAction.Search);
			}
		}

		//костыль, чтобы не переворачивалось направление взгляда на 180 град		
		void RotateToTarget() {
			Vector3 relative = Target.position - _transformGun.position;
			relative.y = 0;
			float step = RotationSpeed * Time.deltaTime;
			// Vector3.RotateTowards takes radians, so at 60 fps a RotationSpeed of 500 gives a
			// step of about 8 and the gun snaps straight to the target.
			Vector3 newDir = Vector3.RotateTowards(_transformGun.forward, relative, step, 0f);
			_transformGun.rotation = Quaternion.LookRotation(newDir);
		}

		void RotateToForward() {
			// Aims at the gun's own forward with y removed, which levels the gun where it stands
			// rather than returning it to startGunDirection.
			Vector3 relative = _transformGun.forward;
			relative.y = 0;
			float step = RotationSpeed * Time.deltaTime;
			Vector3 newDir = Vector3.RotateTowards(_transformGun.forward, relative, step, 0f);
			_transformGun.rotation = Quaternion.LookRotation(newDir);
		}

		void StopAllActivities() {
			isActive = false;
			IsShoot = false;
			isSearch = false;
			EndCourotine(lastRoutine);
		}

	}
}
