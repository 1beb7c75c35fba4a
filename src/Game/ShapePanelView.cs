/*
 * Shows a shape's header and, while its drawing is not crafted, lists the profile's matching tools
 * so the player can spend them through SetToolCount. SetInfo copies the profile tools into
 * tmpToolList, builds one count view per tool and starts a loop that saves every five seconds
 * after a change. SaveShapeToProfile writes the shape parts and tmpToolList counts back to the
 * profile; once it sees a crafted drawing it stops the loop and starts the build finish. Close
 * stops the loop and saves one last time.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class ShapePanelView : PanelView
	{
		//EXPORT
		public Text txtHeader;
		public Text txtDesc;
		public GameObject shapeToolPrefab;
		public Transform countPanel;
		public AudioClip bgMusik;

		//DATA
		private Shape shape;

		//COMPONENT

		private List<CraftResCountView> toolViewerList = new List<CraftResCountView>();
		private Coroutine lastRoutine;
		private bool isChange;
		private bool isSave;

		private int toolClickCount = 1;
		private List<Tool> tmpToolList = new List<Tool>();

		private void Start()
		{
		}

		/// <summary>
		/// A tool gets a view and a tmpToolList entry only when the profile's GetTool returns one
		/// for its type and tier, so SetToolCount rejects any other tool. Music restarts even when
		/// inShape is null.
		/// </summary>
		public void SetInfo(Shape inShape)
		{
			shape = inShape;
			if (shape != null)
			{
				GameManeger.Instance.SetText(inShape.nameID, txtHeader);
				GameManeger.Instance.SetText(231, txtDesc);

				Help.Instance.ClearChildObjects(countPanel);
				toolViewerList.Clear();
				tmpToolList.Clear();

				// A crafted drawing leaves isSave false, so SaveShapeToProfile writes nothing and
				// no save loop starts.
				if (shape.drawing != null && shape.drawing.isCraft)
				{
					isSave = false;
					countPanel.gameObject.SetActive(false);
				}
				else
				{
					isSave = true;
					countPanel.gameObject.SetActive(true);

					GameObject toolGO;
					CraftResCountView toolView;

					Tool tmpTool = null;
					foreach (Tool shapeTool in shape.toolList)
					{
						tmpTool = GameManeger.Instance.currentProfile.GetTool(shapeTool.type, shapeTool.tier);
						if (tmpTool != null)
						{
							tmpToolList.Add(tmpTool);

							toolGO = Instantiate(shapeToolPrefab, countPanel);
							toolView = toolGO.GetComponent<CraftResCountView>();
							toolView.SetToolInfo(shapeTool);
							toolView.SetStartCount(shapeTool.count, tmpTool.count);
							this.toolViewerList.Add(toolView);
						}
					}

					isChange = false;

					// Stopping the previous loop first keeps a single save loop running when
					// SetInfo is called again.
					EndCourotine(lastRoutine);
					lastRoutine = StartCoroutine(SaveProfile());
				}
			}

			GameManeger.Instance.mainApp.audioManager.StopMusic();
			GameManeger.Instance.mainApp.audioManager.PlayMusic(bgMusik, true);
		}

		/// <summary>
		/// Spends toolClickCount from both the shape's remaining need and the profile copy, e.g.
		/// shape count 3 and profile count 2 become 2 and 1. It shows an error and returns false
		/// when either tool is missing, the profile copy has less than toolClickCount, or the shape
		/// needs none.
		/// </summary>
		public bool SetToolCount(int tier, ToolType toolType)
		{
			bool res = false;

			Tool shapeTool = shape.GetToolByTier(tier, toolType);
			Tool tmpTool = shapeTool != null ? GetTmpTool(shapeTool.tier, shapeTool.type) : null;

			if (shapeTool != null && tmpTool != null && tmpTool.count >= toolClickCount && shapeTool.count > 0)
			{
				shapeTool.count -= toolClickCount;
				tmpTool.count -= toolClickCount;
				isChange = true;
				res = true;

				if (toolViewerList.Count > 0)
				{
					foreach (CraftResCountView item in toolViewerList)
					{
						if (item.tool.tier == shapeTool.tier && item.tool.type == shapeTool.type)
						{
							item.SetCount(toolClickCount, shapeTool.count);
							break;
						}
					}
				}
			}
			else
			{
				GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(230), Vector3.zero, AlertType.Error);
			}

			return res;
		}

		public void OnOpenDrawingPanel()
		{
			GameManeger.Instance.mainApp.menuController.OpenDrawingPanelView();
		}

		/// <summary>
		/// The loop is stopped before the final save, and that save runs whether or not isChange is
		/// set.
		/// </summary>
		public override void Close()
		{
			GameManeger.Instance.mainApp.menuController.StopTip();
			GameManeger.Instance.mainApp.PlayMenuMusic();
			EndCourotine(lastRoutine);
			SaveShapeToProfile();
			base.Close();
			Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseShapeArea();
		}

		public void OnCenter()
		{
			GameManeger.Instance.mainApp.gameController.CenterShape();
		}

		#region LOGS

		private Tool GetTmpTool(int tier, ToolType toolType)
		{
			Tool res = null;

			foreach (Tool item in this.tmpToolList)
			{
				if (item.type == toolType && item.tier == tier)
				{
					res = item;
					break;
				}
			}

			return res;
		}

		/// <summary>
		/// Because isChange is only checked every 5 seconds, many spends in one interval cause a
		/// single save.
		/// </summary>
		private IEnumerator SaveProfile()
		{
			float delay = 5;
			while (true)
			{
				if (isChange)
				{
					isChange = false;
					SaveShapeToProfile();
				}

				yield return new WaitForSeconds(delay);
			}
		}

		/// <summary>
		/// isSave is false during the write and comes back only while the drawing is uncrafted, so
		/// after a crafted drawing is seen later calls do nothing.
		/// </summary>
		private void SaveShapeToProfile()
		{
			if (isSave && shape != null)
			{
				isSave = false;

				GameManeger.Instance.currentProfile.SetEditedShapeParts(shape);

				//Обновляем кол-во инструментов
				foreach (Tool tmpTool in tmpToolList)
				{
					GameManeger.Instance.currentProfile.SetToolCount(tmpTool);
				}

				GameManeger.Instance.SaveProfile();

				if (shape.drawing != null && shape.drawing.isCraft)
				{
					BuildShapeFinish();
				}
				else
				{
					isSave = true;
				}
			}
		}

		private void BuildShapeFinish()
		{
			EndCourotine(lastRoutine);
			countPanel.gameObject.SetActive(false);
			GameManeger.Instance.mainApp.gameController.StartBuildShapeFinish();
		}

		#endregion
	}
}
