/*
 * Shows a crafting recipe, lets the player choose how many items to make, and spends gold,
 * resources and tools from the current profile to make them. SetInfo must run first: it stores the
 * recipe in currenySet and builds the cost views under countPanel that the later steps read. The
 * slider and the up/down buttons change currentCraftCount, and SetResourceCount scales the shown
 * costs by it. StartCraft checks stock with CheckResCount and spends it through UseResourceCount,
 * which lowers the recipe's maxCount and resets the slider. It then adds the result to the profile
 * and saves. A floating "+n" label runs in a coroutine kept in lastRoutine, so a new run can stop
 * the old one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Common;
namespace Game
{
	public class CraftPanelView : PanelView {

		#region Public variables

		public Slider countCraftSlider;
		public Text txt_MinCount;

		public Text txt_MaxCount;

		public Text txt_Resources;

		public Text txt_Header;

		public Text txt_Desc;

		public Transform messagePoint;

		public GameObject craftResPrefab;
		public GameObject craftGoldPrefab;
		public GameObject craftToolPrefab;

		public Text txt_CraftCount;
		/// <summary>
		/// Cached transform of the floating count label and its layout position, captured in Awake
		/// so that every float starts from the same spot.
		/// </summary>
		Transform txtCraftCountTransform;
		Vector3 startCountPos = Vector3.zero;

		public AudioClip bgMusik;
		public AudioClip putAudioClip;
		#endregion

		#region Private variables

		/// <summary>
		/// The cost methods touch gold only while this is non-null; it is set when a recipe with a
		/// gold cost is shown.
		/// </summary>
		CraftResCountView goldCounter;

		CraftResCountView toolCounter;

		CraftResCountView extruResCount;

		/// <summary>
		/// One view per resource and one per tool of the current recipe, rebuilt by SetInfo; the
		/// cost methods loop over these.
		/// </summary>
		List<CraftResCountView> resCounterList = new List<CraftResCountView>();

		List<CraftResCountView> toolViewerList = new List<CraftResCountView>();

		public Transform countPanel;

		/// <summary>
		/// The chosen count: the up/down buttons keep it between 0 and currenySet.maxCount, and the
		/// slider sets it directly.
		/// </summary>
		int currentCraftCount;

		CraftResCountView goldViewer;

		CraftResCountView extruToolCount;

		/// <summary>
		/// Recipe being shown; SetInfo keeps the previous one when it is given null.
		/// </summary>
		CraftResSet currenySet;

		Coroutine lastRoutine;
		#endregion

		#region Private methods
		void Awake()
		{
			txtCraftCountTransform = txt_CraftCount.transform;
			startCountPos = txtCraftCountTransform.localPosition;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Stops any running float and hides its label, rebuilds the cost views and the slider,
		/// then switches to this panel's music. With a null set only the texts, the label and the
		/// music change, and the old recipe and views stay.
		/// </summary>
		public void SetInfo(CraftResSet set)
		{
			Singleton<GameManeger>.Instance.SetText(201, txt_Resources);
			Singleton<GameManeger>.Instance.SetText(202, txt_Header);
			Singleton<GameManeger>.Instance.SetText(203, txt_Desc);
			EndCourotine(lastRoutine);
			txtCraftCountTransform.localPosition = startCountPos;
			txt_CraftCount.gameObject.SetActive(false);

			if (set != null)
			{
				currenySet = set;
				// Old counter objects are destroyed and the lists cleared first, so views from the
				// previous recipe stay neither in the panel nor in the cost loops.
				Singleton<Help>.Instance.ClearChildObjects(countPanel);
				resCounterList.Clear();
				toolViewerList.Clear();
				CraftResCountView resCounter = null;
				if (currenySet.itemGoldCount > 0)
				{
					goldCounter = Instantiate(craftGoldPrefab, countPanel).GetComponent<CraftResCountView>();
					goldCounter.SetGoldInfo(currenySet.craftGoldCount);
				}
				if (currenySet.itemToolCount > 0)
				{
					foreach (Tool tool in currenySet.craftNormalToolList)
					{
						resCounter = Instantiate(craftToolPrefab, countPanel).GetComponent<CraftResCountView>();
						resCounter.SetToolInfo(tool);
						toolViewerList.Add(resCounter);
					}
				}
				if (currenySet.itemResCount > 0)
				{
					foreach (Resource res in currenySet.craftResList)
					{
						resCounter = Instantiate(craftResPrefab, countPanel).GetComponent<CraftResCountView>();
						resCounter.SetResInfo(res);
						resCounterList.Add(resCounter);
					}
				}
				// The slider moves in whole steps from 0 to maxCount and starts at 0, e.g.
				// maxCount 5 gives positions 0 to 5.
				countCraftSlider.maxValue = set.maxCount;
				countCraftSlider.wholeNumbers = true;
				countCraftSlider.value = 0;
				txt_MinCount.text = "0";
				txt_MaxCount.text = set.maxCount.ToString();
			}
			Singleton<GameManeger>.Instance.mainApp.audioManager.StopMusic();
			Singleton<GameManeger>.Instance.mainApp.audioManager.PlayMusic(bgMusik, true);
		}

		/// <summary>
		/// A count of zero shows error text 70, and short stock or a count above maxCount shows
		/// warning text 73. Otherwise the "+n" text and the craft animation start before
		/// UseResourceCount spends the costs and returns how many were made.
		/// </summary>
		public void StartCraft()
		{
			if (currentCraftCount > 0)
			{
				if (CheckResCount() && currentCraftCount <= currenySet.maxCount)
				{
					txt_CraftCount.text = "+" + currentCraftCount;
					Singleton<GameManeger>.Instance.mainApp.gameController.StartCraftAnimation();
					int finalCraftCount = UseResourceCount();
					if (finalCraftCount > 0)
					{
						// The crafted item's count is set to the number made before it reaches the
						// profile: tools are added, blocks unlock their drawing, and then the
						// profile is saved.
						currenySet.craftItem.count = finalCraftCount;
						switch (currenySet.type)
						{
							case CraftType.Tool:
								Singleton<GameManeger>.Instance.currentProfile.AddTool((Tool)currenySet.craftItem);
								break;

							case CraftType.Block:
								Singleton<GameManeger>.Instance.currentProfile.SetCraftBlockDrawing(((Block)currenySet.craftItem).drawing);
								break;
						}
						Singleton<GameManeger>.Instance.SaveProfile();
					}
				}
				else
				{
					Singleton<GameManeger>.Instance.mainApp.menuController.Message(Singleton<GameManeger>.Instance.GetText(73), messagePoint.position, AlertType.Warning);
				}
			}
			else
			{
				Singleton<GameManeger>.Instance.mainApp.menuController.Message(Singleton<GameManeger>.Instance.GetText(70), messagePoint.position, AlertType.Error);
			}
		}

		/// <summary>
		/// Stops the previous float, puts the label back at its start spot and shows it, so
		/// repeated calls restart the animation instead of stacking.
		/// </summary>
		public void StartCountAnimation()
		{
			EndCourotine(lastRoutine);
			txtCraftCountTransform.localPosition = startCountPos;
			txt_CraftCount.gameObject.SetActive(true);
			lastRoutine = StartCoroutine(MoveCraftCount());
		}
		/// <summary>
		/// Takes the slider position as the count, mirrors it in txt_MinCount and rescales the cost
		/// views.
		/// </summary>
		public void OnChangeCraftCount()
		{
			currentCraftCount = (int)countCraftSlider.value;
			txt_MinCount.text = ((int)countCraftSlider.value).ToString();
			SetResourceCount();
		}
		/// <summary>
		/// Adds one up to maxCount, moving the slider and label to match. At the limit it shows
		/// alert text 71 instead, e.g. count 4 of max 5 becomes 5 and the next press alerts.
		/// </summary>
		public void OnUpCount()
		{

			if (currentCraftCount < currenySet.maxCount)
			{
				currentCraftCount = currentCraftCount + 1;
				countCraftSlider.value = currentCraftCount;
				txt_MinCount.text = currentCraftCount.ToString();
				Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(putAudioClip);
			}
			else
			{
				Singleton<GameManeger>.Instance.mainApp.menuController.Message(Singleton<GameManeger>.Instance.GetText(71), messagePoint.position, AlertType.Alert);
			}
		}

		/// <summary>
		/// Steps down toward 0 and shows alert text 72 once at 0.
		/// </summary>
		public void OnDownCount()
		{
			if (currentCraftCount > 0)
			{
				currentCraftCount = currentCraftCount - 1;
				countCraftSlider.value = currentCraftCount;
				txt_MinCount.text = currentCraftCount.ToString();
				Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound2D(putAudioClip);
			}
			else
			{
				Singleton<GameManeger>.Instance.mainApp.menuController.Message(Singleton<GameManeger>.Instance.GetText(72), messagePoint.position, AlertType.Alert);
			}
		}
		/// <summary>
		/// Closes this panel first, so its music and craft area are torn down before the drawing
		/// panel opens.
		/// </summary>
		public void OnOpenDrawing()
		{
			Close();
			Singleton<GameManeger>.Instance.mainApp.menuController.OpenDrawingPanelView();
		}

		public override void Close()
		{
			Singleton<GameManeger>.Instance.mainApp.PlayMenuMusic();
			base.Close();
			Singleton<GameManeger>.Instance.mainApp.gameController.CloseCraftArea();
		}
		/// <summary>
		/// Each view shows its per-item cost times the count, e.g. itemResCount 3 and count 4 show
		/// 12 on every resource view.
		/// </summary>
		void SetResourceCount()
		{
			if (goldCounter != null)
			{
				goldCounter.SetCount(currenySet.itemGoldCount * currentCraftCount);
			}
			if (resCounterList.Count > 0)
			{
				foreach (CraftResCountView viewer in resCounterList)
				{
					viewer.SetCount(currenySet.itemResCount * currentCraftCount);
				}
			}
			if (toolViewerList.Count > 0)
			{
				foreach (CraftResCountView viewer in toolViewerList)
				{
					viewer.SetCount(currenySet.itemToolCount * currentCraftCount);
				}
			}
		}

		/// <summary>
		/// Spends the costs from the profile and sets each view's start count to the stock that is
		/// left. It then lowers maxCount by the number made and puts the slider, labels and count
		/// back to zero.
		/// </summary>
		int UseResourceCount()
		{
			int countDone = 0;
			int count = 0;
			if (goldCounter != null)
			{
				count = currenySet.itemGoldCount * currentCraftCount;
				Singleton<GameManeger>.Instance.currentProfile.RemoveGold(count);
				// The gold view restarts from the profile's balance read after the removal.
				currenySet.craftGoldCount = Singleton<GameManeger>.Instance.currentProfile.gold;
				goldCounter.SetStartCount(currenySet.craftGoldCount);
			}
			if (resCounterList.Count > 0)
			{
				count = currenySet.itemResCount * currentCraftCount;
				foreach (CraftResCountView viewer in resCounterList)
				{
					if (viewer.resource.count < count)
					{
						Singleton<GameManeger>.Instance.currentProfile.RemoveResource(viewer.resource.type, viewer.resource.tier, viewer.resource.count);
						viewer.resource.count = 0;
						viewer.SetStartCount(viewer.resource.count);
						Singleton<GameManeger>.Instance.currentProfile.RemoveResource(extruResCount.resource.type, extruResCount.resource.tier, (count - viewer.resource.count));
						extruResCount.resource.count -= (count - viewer.resource.count);
						extruResCount.SetStartCount(extruResCount.resource.count);
					}
					else
					{
						// The view's own stack covers the cost, e.g. stock 10 with cost 6 leaves
						// 4.
						Singleton<GameManeger>.Instance.currentProfile.RemoveResource(viewer.resource.type, viewer.resource.tier, count);
						viewer.resource.count -= count;
						viewer.SetStartCount(viewer.resource.count);
					}
				}
			}
			if (toolViewerList.Count > 0)
			{
				count = currenySet.itemToolCount * currentCraftCount;
				foreach (CraftResCountView viewer in toolViewerList)
				{
					if (viewer.tool.count < count)
					{
						Singleton<GameManeger>.Instance.currentProfile.RemoveTool(viewer.tool.type, viewer.tool.tier, viewer.tool.count);
						viewer.tool.count = 0;
						viewer.SetStartCount(viewer.tool.count);
						Singleton<GameManeger>.Instance.currentProfile.RemoveTool(extruToolCount.tool.type, extruToolCount.tool.tier, (count - viewer.tool.count));
						extruToolCount.tool.count -= (count - viewer.tool.count);
						extruToolCount.SetStartCount(extruToolCount.tool.count);
					}
					else
					{
						Singleton<GameManeger>.Instance.currentProfile.RemoveTool(viewer.tool.type, viewer.tool.tier, count);
						viewer.tool.count -= count;
						viewer.SetStartCount(viewer.tool.count);
					}
				}
			}

			// The count is captured before it is reset because it is the return value, e.g.
			// maxCount 10 and count 4 return 4 and leave maxCount 6.
			countDone = currentCraftCount;
			currenySet.maxCount = currenySet.maxCount - currentCraftCount;
			countCraftSlider.maxValue = currenySet.maxCount;
			countCraftSlider.value = 0;
			txt_MinCount.text = "0";
			txt_MaxCount.text = (currenySet.maxCount).ToString();
			currentCraftCount = 0;
			return countDone;
		}
		/// <summary>
		/// True only if gold, every recipe resource and every recipe tool cover per-item cost times
		/// count. A break leaves just its own loop, and the result stays false. The views only
		/// decide whether a group is checked; the stock comes from the recipe lists.
		/// </summary>
		bool CheckResCount()
		{
			bool fullCount = true;
			int count = 0;
			if (goldCounter != null)
			{
				count = currenySet.itemGoldCount * currentCraftCount;
				if (Singleton<GameManeger>.Instance.currentProfile.gold < count)
				{
					fullCount = false;
				}
			}
			if (resCounterList.Count > 0)
			{
				count = currenySet.itemResCount * currentCraftCount;
				foreach (Resource res in currenySet.craftResList)
				{
					if (res.count < count)
					{
						fullCount = false;
						break;
					}
				}
			}
			if (toolViewerList.Count > 0)
			{
				count = currenySet.itemToolCount * currentCraftCount;
				foreach (Tool tool in currenySet.craftNormalToolList)
				{
					if (tool.count < count)
					{
						fullCount = false;
						break;
					}
				}
			}
			return fullCount;
		}
		/// <summary>
		/// About 100 steps, because txtTime grows by 0.01 up to 1, each waiting at least 0.01 s.
		/// Each step moves the label up and right by floatSpeed times the last frame's time, and
		/// the label is hidden at the end.
		/// </summary>
		IEnumerator MoveCraftCount()
		{
			float delay = 0.01f;
			float floatSpeed = 100;
			float txtTime = 0;
			while (txtTime < 1)
			{
				txtCraftCountTransform.localPosition += Vector3.up * floatSpeed * Time.deltaTime;
				txtCraftCountTransform.localPosition += Vector3.right * floatSpeed * Time.deltaTime;
				txtTime += delay;
				yield return new WaitForSeconds(delay);
			}
			txt_CraftCount.gameObject.SetActive(false);
		}
		#endregion
	}
}
