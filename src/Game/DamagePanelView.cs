/*
 * Floating damage number placed over a world point, drifting toward a random screen anchor until
 * it destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using UnityEngine.SceneManagement;
namespace Game
{
	public class DamagePanelView : mvc.View
	{

		#region Public variables

		public Transform[] endPointsList;

		public float speed = 0.2f;
		public float lifeTime = 2;

		public Text txtDamage;
		public Transform txtTransform;

		public Color enemyColor;
		public Color numaColorPlus;
		public Color numaColorMinus;
		#endregion

		#region Private variables
		float actualSpeed;
		Transform endPoint;
		Transform _transform;
		bool isActive;
		#endregion

		#region Private methods
		void Awake()
		{
			_transform = transform;
		}
		void Start()
		{
			// For example, 0.2 on a 1080-pixel-high screen gives 216 units per second; destruction
			// comes lifeTime seconds after Start.
			actualSpeed = Screen.height * speed;
			Destroy(gameObject, lifeTime);
		}
		void Update()
		{
			if (isActive)
			{
				// Only the text child moves, and only after SetDamage has set endPoint.
				txtTransform.position = Vector3.MoveTowards(txtTransform.position, endPoint.position, Time.deltaTime * actualSpeed);
			}
		}
		#endregion

		#region Public methods

		public void SetDamage(Damage inpDamage, Vector3 position)
		{
			// The integer Random.Range excludes its upper bound, so any index from 0 to Length-1
			// can be picked.
			endPoint = endPointsList[Random.Range(0, endPointsList.Length)];
			txtDamage.text = inpDamage.value.ToString();
			switch (inpDamage.type)
			{
				case DamageType.Enemy:
					txtDamage.color = enemyColor;
					break;
				case DamageType.Minus:
					txtDamage.color = numaColorMinus;
					txtDamage.text = "- " + txtDamage.text;
					break;
				case DamageType.Plus:
					txtDamage.color = numaColorPlus;
					txtDamage.text = "+ " + txtDamage.text;
					break;
			}
			// Screen point six units above the world position.
			_transform.position = Singleton<GameManeger>.Instance.mainApp.activeCamera.WorldToScreenPoint(position + Vector3.up * 6);
			isActive = true;
		}
		#endregion
	}
}
