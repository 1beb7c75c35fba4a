/*
 * Drives a block's turret behaviour in the scene. Update calls the virtual DoAction, DoSearch or
 * DoReturn for the current blockAction, but only while isActive is set. SetBlockState routes a
 * state to one of the virtual On hooks that subclasses override. SetInfo must supply the block
 * before any targeting, since it sets the squared range and each gun's recoil delay, and
 * SetForwardDir fixes the direction the view cone is measured from. StartFindTarget polls
 * FindTarget, which picks a random target among the nearest candidates inside the cone and
 * switches the action to Active, or to Search when none is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common;
namespace Game {
	/// <summary> Вид блока с вооружением
	/// 
	/// </summary>
	public class BlockView : SubjectView {
		/// <summary> Блок доступный для просмотра 
		/// 
		/// </summary>
		[HideInInspector]
		public Block block;
		/// <summary> Текущее действие блока 
		/// 
		/// </summary>
		public BlockAction blockAction;

		/// <summary>
		/// SetInfo sets each gun's recoilDelay from the block's fire rate.
		/// </summary>
		public GunView[] gunViewList;

		/// <summary>
		/// FindTarget's sphere query returns only colliders on these layers.
		/// </summary>
		public LayerMask targetMask;

		private GameObject viewSector;

		public Material viewSectorMaterial;

		public Material viewSectorSubMaterial;

		public Material selectedSectorMaterial;

		public float viewSectorUpCorrection = 2f;

		private Vector3 startViewPosition = Vector3.zero;

		private Vector3 upViewPosition = Vector3.zero;

		/// <summary>
		/// Squared bounds for CheckTarget, so distance tests compare against sqrMagnitude without
		/// taking a square root.
		/// </summary>
		private float sqrDist_min;

		private float sqrDist_max;

		private float minRadius = 0.0f;

		/// <summary>
		/// Used as the step per second both by the base quaternion rotation, in degrees, and by the
		/// subclass vector rotation, in radians.
		/// </summary>
		private float rotationSpeed = 500f;
		/// <summary> Направление взгляда дула орудия 
		/// 
		/// </summary>
		private Vector3 forwardGunDirection = Vector3.zero;

		/// <summary>
		/// The gun's forward at Start, which is the rest direction that RotateToForward returns to.
		/// </summary>
		private Vector3 startGunDirection = Vector3.zero;
		/// <summary> Цель, найденная блоком 
		/// 
		/// </summary>
		private Transform target;
		/// <summary> Объект блока 
		/// 
		/// </summary>
		private Transform _transform;
		/// <summary> Объект части, вращающейся в сторону цели 
		/// 
		/// </summary>
		public Transform _transformGun;
		/// <summary> Текущее состояние 
		/// 
		/// </summary>
		private BlockState currentState;

		/// <summary> Объект, наносящий урон 
		/// 
		/// </summary>
		Damage damage = new Damage();

		/// <summary>
		/// True while the gun sits at its rest direction: RotateToTarget clears it and
		/// RotateToForward sets it on arrival.
		/// </summary>
		private bool isBack = true;//
		/// <summary> Ведет ли стрельбу 
		/// 
		/// </summary>
		private bool isShoot = false;

		[HideInInspector]
		public bool isActive = false;

		[HideInInspector]
		public Coroutine lastRoutine = null;

		/// <summary>
		/// Limits how many of the nearest candidates FindTarget chooses among.
		/// </summary>
		public int MaxRangeCount {
			get {
				return maxRangeCount;
			}
		}

		//Максимальное число рандомных вариантов
		private int maxRangeCount = 4;

		void Awake() {
			_transform = transform;
			tierView = GetComponent<TierView>();
		}
		// Use this for initialization 
		public void Start() {
			// The rest direction is captured once, before any rotation.
			if (_transformGun != null) {
				startGunDirection = _transformGun.forward;
			}
			if (block != null) {
				tier = block.tier;
				SetTierMaterial();
				SetSkinMaterial();
			}
			// Re-applies currentState so its hook runs now that Start has executed. After SetInfo
			// this state is InIdle; otherwise it is the enum's default value.
			SetBlockState(currentState);
		}
		/// <summary> Set characteristics 
		/// 
		/// </summary>
		public virtual void SetInfo(Block inBlock) {
			if (inBlock != null) {
				block = inBlock;
				// The minimum is always 0, so CheckTarget rejects a target only at exactly the
				// gun's position. Example: radius 10 gives sqrDist_max 100.
				sqrDist_min = Mathf.Pow(0, 2);
				sqrDist_max = Mathf.Pow(block.radius, 2);

				if (gunViewList != null && gunViewList.Length > 0) {
					for (int i = 0; i < gunViewList.Length; i++) {
						// fireRate counts shots per minute: 120 gives 60 / 120 - 0.01 = 0.49 s,
						// just under the 0.5 s interval the subclass Shooting coroutines wait. A
						// fireRate of 0 gives an infinite delay.
						gunViewList[i].recoilDelay = 60f / block.fireRate - 0.01f;
					}
				}

				SetBlockState(BlockState.InIdle);         //set default state
			}
		}

		// Update is called once per frame
		void Update() {
			// Nothing runs until a subclass hook sets isActive.
			if (isActive) {
				switch (blockAction) {
					case BlockAction.Active:
						DoAction();
						break;
					case BlockAction.Search:
						DoSearch();
						break;
					case BlockAction.Return:
						DoReturn();
						break;
					default:
						break;

				}
			}
		}


		/// <summary> Характеристики наносимого урона 
		/// 
		/// </summary>
		/// <returns></returns>
		public Damage GetDamage() {
			// The same Damage object is reused on every call; only its value is refreshed from the
			// block's current fireDamage.
			damage.value = block.fireDamage;
			return damage;
		}

		public void SetSkinMaterial() {
			if (block != null && block.skin != null && tierView != null) {
				tierView.SetSkinMaterial(block.skin);
			}
		}

		/// <summary>
		/// Side blocks look out to their side: a left block uses the parent's negative right
		/// vector, a right block its right vector, and any other block its forward. CheckTarget
		/// measures the view cone from this vector, which stays zero until this method is called.
		/// </summary>
		public void SetForwardDir(Transform parentTransform) {
			switch (block.type) {
				case BlockType.SideBlockLeft:
					forwardGunDirection = parentTransform.right * -1f;
					break;
				case BlockType.SideBlockRight:
					forwardGunDirection = parentTransform.right;
					break;
				default:
					forwardGunDirection = parentTransform.forward;
					break;
			}

		}

		public virtual void DoAction() { }

		public virtual void DoSearch() { }

		public virtual void DoReturn() { }

		public Transform _Transform {
			get {
				return _transform;
			}
		}

		public Vector3 ForwardGunDirection {
			get {
				return forwardGunDirection;
			}
		}

		public void SetBlockAction(BlockAction action) {
			blockAction = action;
		}

		public float RotationSpeed {
			get {
				return rotationSpeed;
			}
		}

		public bool IsBack {
			get {
				return isBack;
			}
			set {
				isBack = value;
			}
		}

		public Transform Target {
			get {
				return target;
			}
			set {
				target = value;
			}
		}

		public bool IsShoot {
			get {
				return isShoot;
			}
			set {
				isShoot = value;
			}
		}

		public void SetVisibleViewSector(bool isVisible) {
			if (viewSector != null) {
				viewSector.SetActive(isVisible);
			}
		}

		#region block functional

		/// <summary> Периодический поиск целей 
		/// 
		/// </summary>
		public IEnumerator StartFindTarget(float delay) {
			// Runs FindTarget at once and then every delay seconds, and ends itself as soon as a
			// target is set, by which point FindTarget has already switched the action to Active.
			while (true) {
				FindTarget();

				if (target != null) {
					yield break;
				}

				yield return new WaitForSeconds(delay);
			}
		}

		public bool CheckTarget(Transform trsTarget) {
			bool isInView = false;
			if (trsTarget != null) {
				// Direction and distance are measured from the gun, while FindTarget's sphere is
				// centred on the block root.
				Vector3 dir = (trsTarget.position - _transformGun.position).normalized;
				// Half the view angle applies to each side: viewAngle 90 accepts targets within 45
				// degrees of forwardGunDirection.
				bool dirFlag = (Vector3.Angle(forwardGunDirection, dir) < block.viewAngle / 2);
				if (dirFlag) {
					float sqrLenght = (trsTarget.position - _transformGun.position).sqrMagnitude;
					bool distanceFlag = (sqrLenght < sqrDist_max) && (sqrLenght > sqrDist_min);
					if (distanceFlag) {
						isInView = true;
					}
				}
			}

			return isInView;
		}

		public bool CheckShhotAngle(Transform trsTarget) {
			bool isInShootAngle = false;

			if (trsTarget != null) {
				Vector3 dir = (trsTarget.position - _transformGun.position).normalized;
				// Measured from the gun's actual forward, so the turret must already face the
				// target: shootAngle 45 allows 22.5 degrees to either side.
				bool dirFlag = (Vector3.Angle(_transformGun.forward, dir) < block.shootAngle / 2);
				if (dirFlag) {
					isInShootAngle = true;
				}
			}

			return isInShootAngle;
		}

		/// <summary> Вращение дула орудия в сторону цели 
		/// 
		/// </summary>
		public void RotateToTarget() {
			// target must be set before this is called.
			Quaternion lookRotation = Quaternion.LookRotation(target.position - _transformGun.position);
			// The x and z quaternion components are zeroed, and the check compares only the y
			// component exactly, so IsBack is cleared on every frame that component still differs.
			lookRotation.z = 0f;
			lookRotation.x = 0f;
			if (_transformGun.rotation.y != lookRotation.y) {
				_transformGun.rotation = Quaternion.RotateTowards(_transformGun.rotation, lookRotation, Time.deltaTime * RotationSpeed);
				IsBack = false;
			}
		}

		public void RotateToForward() {
			// Turns toward startGunDirection and sets IsBack only once the y component matches
			// exactly.
			Quaternion lookRotation = Quaternion.LookRotation(startGunDirection);
			lookRotation.z = 0f;
			lookRotation.x = 0f;
			if (_transformGun.rotation.y != lookRotation.y) {
				_transformGun.rotation = Quaternion.RotateTowards(_transformGun.rotation, lookRotation, Time.deltaTime * RotationSpeed);
			} else {
				IsBack = true;
			}
		}

		/// <summary> Search targets 
		/// 
		/// </summary>
		private void FindTarget() {
			List<Transform> listTransform = new List<Transform>();

			// Candidates come from a sphere of the block's radius around the block, and each is
			// then filtered by CheckTarget's cone and distance tests.
			Collider[] targetsInView = Physics.OverlapSphere(_transform.position, block.radius, targetMask);

			for (int i = 0; i < targetsInView.Length; i++) {
				if (CheckTarget(targetsInView[i].transform)) {
					listTransform.Add(targetsInView[i].transform);
				}
			}

			// FindTarget uses the list in the order OrderTransformByDistance leaves it and takes
			// the first entries as the nearest.
			Help.Instance.OrderTransformByDistance(listTransform, _transform.position);

			if (listTransform != null && listTransform.Count > 0) {
				// Picks at random among the first few: with 7 candidates Random.Range(0, 4)
				// returns an index from 0 to 3, and with 2 it returns 0 or 1, because the upper
				// bound is exclusive.
				int countDeviation = listTransform.Count < MaxRangeCount ? listTransform.Count : MaxRangeCount;
				target = listTransform[UnityEngine.Random.Range(0, countDeviation)];
				SetBlockAction(BlockAction.Active);
			} else {
				// With no candidate, target is cleared and the action falls back to Search, so
				// StartFindTarget keeps polling.
				target = null;
				SetBlockAction(BlockAction.Search);
			}
		}

		/// <summary> Building view areas 
		/// 
		/// </summary> 
		private void BuildViewSector() {
			if (block != null && gunViewList != null) {
				if (viewSector != null) {
					// Any previous sector is destroyed first, so a rebuild leaves only one sector
					// under the block.
					Destroy(viewSector);
				}
				viewSector = new GameObject();

				int segments = 15;
				Mesh sectorMesh = Help.Instance.DrawSector(_transform.position, Help.Instance.GetLookatAngle(gameObject), minRadius, block.radius, block.viewAngle, segments);

				viewSector.AddComponent<MeshRenderer>();
				viewSector.AddComponent<MeshCollider>();
				viewSector.transform.position = new Vector3(viewSector.transform.position.x, viewSector.transform.position.y + viewSectorUpCorrection, viewSector.transform.position.z);
				viewSector.GetComponent<Renderer>().material = viewSectorMaterial;
				viewSector.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				viewSector.GetComponent<Renderer>().receiveShadows = false;
				viewSector.transform.SetParent(_transform);

				GameObject subViewSector = new GameObject();
				sectorMesh = Help.Instance.DrawSector(_transform.position, Help.Instance.GetLookatAngle(gameObject), minRadius, block.radius + 0.2f, block.viewAngle + 1f, segments);
				subViewSector.AddComponent<MeshRenderer>();
				subViewSector.AddComponent<MeshCollider>();
				subViewSector.transform.position = new Vector3(viewSector.transform.position.x, viewSector.transform.position.y - 0.1f, viewSector.transform.position.z);
				subViewSector.GetComponent<Renderer>().material = viewSectorSubMaterial;
				subViewSector.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				subViewSector.GetComponent<Renderer>().receiveShadows = false;
				subViewSector.transform.SetParent(viewSector.transform);

				startViewPosition = viewSector.transform.position;
				upViewPosition = startViewPosition;
				upViewPosition.y += 0.01f;
			}

		}

		#endregion

		//Здесь рисуем линии в редакторе
		void OnDrawGizmos() {
			//Рисуем вектор основного вектора
			if (_transformGun != null && block != null) {
				// Draws a blue editor line along the view cone's centre direction, at full radius.
				Debug.DrawRay(_transformGun.position, forwardGunDirection * block.radius, Color.blue);
			}
		}

		#region jump, idle etc 

		public void SetBlockState(BlockState state) {
			// currentState is stored before the hook runs, so Start can replay it.
			currentState = state;
			switch (state) {
				case BlockState.InJump:
					OnJump();
					break;
				case BlockState.InIdle:
					OnIdle();
					break;
				case BlockState.InRun:
					OnRun();
					break;
				case BlockState.InStay:
					OnStay();
					break;
				case BlockState.InTravel:
					OnTravel();
					break;
				case BlockState.InView:
					OnView();
					break;
				case BlockState.InStart:
					OnStart();
					break;
				case BlockState.InFinish:
					OnFinish();
					break;
				case BlockState.InAttack:
					OnAttack();
					break;
				case BlockState.InUp:
					OnUp();
					break;
				default:
					break;
			}
		}

		public virtual void OnJump() { }

		public virtual void OnStay() { }

		public virtual void OnView() { }

		public virtual void OnRun() { }

		public virtual void OnIdle() { }

		public virtual void OnTravel() { }

		public virtual void OnStart() { }

		public virtual void OnFinish() { }

		public virtual void OnAttack() { }

		public virtual void OnUp() { }

		#endregion
	}
}
