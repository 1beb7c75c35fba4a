/*
 * Runs the HUD of a tunnel run. SetInfo resets the sliders, drop counters, help and controls, and
 * a pointer click starts the run. The direction handlers forward to tunnelController only while
 * isRun is true. Health and defence sliders take their maximum from the profile and are refreshed
 * through UpdateHealtScroll and UpdateDefScroll. One DropItemCountView is built for each drop in
 * the subject drop list and is looked up by type. FinishLevel plays a sequence that shows the gold
 * gained with a shrinking scale and then hides it.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Game
{
	public class TunnelPanelView : PanelView, IPointerClickHandler
	{
		//EXPORT
		public GameObject controlPanel;
		public Text txt_Touch;
		public Text txt_finishGoldCount;
		public Text txt_LevelFinish;
		public Text txt_LevelNum;
		public Button btn_Return;
		public Button btn_Pause;
		public SliderView healtSlider;
		public SliderView defSlider;
		public Transform dropPanel;
		public GameObject dropCounterViewPrefab;
		public Transform goldTransform;

		public GameObject helpPanel;
		public Text txt_Jump;
		public Text txt_Left;
		public Text txt_Right;

		public AudioClip[] gameMusicList;
		public AudioClip finishAudioClip;
		
		private bool isRun;
		private bool isPaused;
		private List<DropItemCountView> dropCountViewList = new List<DropItemCountView>();

		private void Start()
		{
		}

		public override void Close()
		{
			btn_Pause.gameObject.SetActive(false);
			base.Close();
			GameManeger.Instance.mainApp.tunnelController.CloseTunnelArea();
		}

		public void SetInfo()
		{
			goldTransform.gameObject.SetActive(false);
			btn_Return.gameObject.SetActive(true);
			btn_Pause.gameObject.SetActive(false);

			// The maximum is the profile's current health, so at start the label reads
			// max/current, e.g. 100/100.
			healtSlider.inMax = GameManeger.Instance.currentProfile.numa.health;
			healtSlider.SetValue(GameManeger.Instance.currentProfile.numa.health);
			healtSlider.SetCustomValue(healtSlider.inMax + "/" + GameManeger.Instance.currentProfile.numa.health);

			defSlider.inMax = GameManeger.Instance.currentProfile.numa.defence;
			defSlider.SetValue(GameManeger.Instance.currentProfile.numa.defence);
			defSlider.SetCustomValue(defSlider.inMax + "/" + GameManeger.Instance.currentProfile.numa.defence);


			//Очищаем лист карточек
			dropCountViewList.Clear();

			//Очищаем панель
			Help.Instance.ClearChildObjects(dropPanel);

			//Выводим не собронные материалы
			DropItemCountView dropView;
			foreach (Drop drop in GameManeger.Instance.subjects.DropList)
			{
				dropView = Instantiate(dropCounterViewPrefab, dropPanel).GetComponent<DropItemCountView>();
				dropView.SetInfo(drop.GetClone());
				dropCountViewList.Add(dropView);
			}

			txt_Touch.gameObject.SetActive(true);
			GameManeger.Instance.SetText(20, txt_Touch);
			GameManeger.Instance.SetText(21, txt_LevelFinish);
			txt_LevelNum.text = "0";

			// The swipe help appears on the first helpCount calls; each showing increments
			// helpSwipeCount and saves, e.g. with helpCount 3 it shows on the first three runs.
			if (GameManeger.Instance.currentProfile.helpSwipeCount < GameManeger.Instance.currentProfile.helpCount)
			{
				helpPanel.SetActive(true);
				GameManeger.Instance.SetText(22, txt_Jump);
				GameManeger.Instance.SetText(23, txt_Left);
				GameManeger.Instance.SetText(24, txt_Right);

				GameManeger.Instance.currentProfile.helpSwipeCount++;
				GameManeger.Instance.SaveProfile();
			}
			else
			{
				helpPanel.SetActive(false);
			}

			controlPanel.SetActive(GameManeger.Instance.currentProfile.controlPanelView);

			// While isRun is false the direction handlers ignore input, until the first pointer
			// click.
			isRun = false;
		}

		public void OnStart()
		{
			btn_Return.gameObject.SetActive(false);
			btn_Pause.gameObject.SetActive(true);

			helpPanel.SetActive(false);

			PlayMusic();

			Common.Singleton<GameManeger>.Instance.mainApp.tunnelController.StartRun();
		}

		public void OnLeft()
		{
			if (isRun)
			{
				Common.Singleton<GameManeger>.Instance.mainApp.tunnelController.OnLeft();
			}
		}

		public void OnRight()
		{
			if (isRun)
			{
				Common.Singleton<GameManeger>.Instance.mainApp.tunnelController.OnRight();
			}
		}

		public void OnUp()
		{
			if (isRun)
			{
				Common.Singleton<GameManeger>.Instance.mainApp.tunnelController.OnUp();
			}
		}


		/// <summary>
		/// Only the first click after SetInfo starts the run, because isRun stays true afterwards.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (isRun == false)
			{
				isRun = true;

				txt_Touch.gameObject.SetActive(false);

				OnStart();
			}
		}

		public void OnReturnToLevelArea()
		{
			Close();
			GameManeger.Instance.mainApp.menuController.OpenLevelPoint(GameManeger.Instance.currentProfile.currentLevel);
		}

		public void OnPause()
		{
			// isPaused alternates pause and resume on each press, while the pause panel is opened
			// either way.
			if (isPaused == false)
			{
				isPaused = true;
				Common.Singleton<Help>.Instance.OnPauseGame();
			}
			else
			{
				isPaused = false;
				Common.Singleton<Help>.Instance.OnResumegame();
			}

			Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenPausePanelView();
		}

		#region LOGIC

		//Получаем DropItemCountView по типу.
		public DropItemCountView GetDropItemCountView(DropType dropType)
		{
			// Returns the first view whose drop has the given type, or null when none matches.
			DropItemCountView res = null;

			foreach (DropItemCountView item in dropCountViewList)
			{
				if (item.drop.type == dropType)
				{
					res = item;
					break;
				}
			}

			return res;
		}

		//Обновляем шкалу здоровья
		public void UpdateHealtScroll(int health)
		{
			// The maximum stays as SetInfo set it, e.g. health 75 with a maximum of 100 gives the
			// label 100/75.
			healtSlider.SetValue(health);
			healtSlider.SetCustomValue(healtSlider.inMax + "/" + health);
		}

		//Обновляем шкалу защиты
		public void UpdateDefScroll(int definition)
		{
			defSlider.SetValue(definition);
			defSlider.SetCustomValue(defSlider.inMax + "/" + definition);
		}

		/// <summary>
		/// Returns at once, and the finish sequence runs over later frames.
		/// </summary>
		public void FinishLevel(Drop drop, int currentLevel)
		{
			this.StartCoroutine(StartFinish(drop, currentLevel));
		}

		private IEnumerator StartFinish(Drop drop, int currentLevel)
		{
			GameManeger.Instance.mainApp.audioManager.PlaySound2D(finishAudioClip);
			GameManeger.Instance.mainApp.tunnelController.SprintFinishEffect();
			
			txt_LevelNum.text = currentLevel.ToString();
			if (drop != null)
			{
				// Assumes the drop list contains a Gold entry; with none, goldCountView is null when
				// a drop is passed.
				DropItemCountView goldCountView = GetDropItemCountView(DropType.Gold);
				// The gold counter is reset to 0, while the gain goes to the finish label, e.g.
				// "+15" for a drop of 15.
				goldCountView.SetCount(0);
				txt_finishGoldCount.text = "+" + drop.count.ToString();
			}
			else
			{
				txt_finishGoldCount.text = "+0";
			}

			goldTransform.gameObject.SetActive(true);
			// The drawing effect waits for the shrink animation to end, and the gold display then
			// stays for 3 more seconds.
			yield return ChangeTextSize(goldTransform);

			GameManeger.Instance.mainApp.gameController.PlayDrawingEffect();

			yield return new WaitForSeconds(3);
			goldTransform.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shrinks from scale 4 to 1 with a growing step: step n subtracts deltaTime plus 0.01·n.
		/// Ignoring deltaTime, the steps are 0.01, 0.02, 0.03 and so on, which reaches 1 after
		/// about 24 steps. The scale is clamped so the loop ends at exactly 1.
		/// </summary>
		private IEnumerator ChangeTextSize(Transform transform)
		{
			float delta = 0.01f;
			float scale = 4.0f;
			int index = 1;
			while (scale > 1)
			{
				scale -= (Time.deltaTime + delta*index);
				if (scale < 1)
				{
					scale = 1;
				}

				transform.localScale = new Vector3(scale, scale, scale);
				index++;
				yield return new WaitForSeconds(delta);
			}
		}

		/// <summary>
		/// Picks one clip at random and loops it; the int overload of Random.Range excludes the
		/// upper bound, so every index is valid. With a null or empty list, the music is only
		/// stopped.
		/// </summary>
		private void PlayMusic()
		{
			GameManeger.Instance.mainApp.StopMusic();
			if (gameMusicList != null && gameMusicList.Length > 0)
			{
				GameManeger.Instance.mainApp.audioManager.PlayMusic(gameMusicList[Random.Range(0, gameMusicList.Length)], true);
			}
		}

		#endregion
	}
}
