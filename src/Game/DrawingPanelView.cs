/*
 * Tabbed catalogue of the current profile's blocks, shapes, tools with resources, and skins, with
 * badges on tabs that hold new items. SetInfo refreshes gold and the badges, then opens the tab
 * saved in currentType. Tab handlers swap the visible scroll, move the highlight and fill the
 * list. Block, shape and skin views are built once, kept in lists and afterwards only refreshed;
 * the tool and resource list is rebuilt on every opening. Each list is made of four-cell runs from
 * SetHeaderContent followed by one cell per item.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using System.Collections.Generic;
namespace Game
{
	public class DrawingPanelView : PanelView
	{

		#region Public variables

		public Transform blockContent;
		public Transform shapeContent;
		public Transform resContent;
		public Transform skinContent;

		public GameObject scrollItem;
		public GameObject shapeScrollItem;
		public GameObject scrollEpicItem;
		public GameObject scrollToolItem;
		public GameObject scrollResItem;
		public GameObject scrollSkinItem;
		public GameObject scrollCell;
		public GameObject headerPrefab;
		public GameObject scrollsPanel;

		public TabDownButtonView blockTabButton;
		public TabDownButtonView shapeTabButton;
		public TabDownButtonView resTabButton;
		public TabDownButtonView skinTabButton;
		#endregion

		#region Private variables

		Transform currentScroll;

		TabDownButtonView currentTabButton;

		ContentDrawType currentType;

		List<DrawingItemView> drawingItemViewList = new List<DrawingItemView>();

		List<ShapeItemView> shapeItemViewList = new List<ShapeItemView>();

		List<SkinItemView> skinItemViewList = new List<SkinItemView>();
		#endregion

		#region Public methods
		public void SetInfo()
		{
			UpdateGoldCount();
			// Badges come from the same new-item checks that IsNewDrawExist uses; the resource tab
			// never gets one.
			blockTabButton.SetInfo(168, false, IsNewBlockExist());
			shapeTabButton.SetInfo(169, false, IsNewShapesExist());
			resTabButton.SetInfo(170, false, false);
			skinTabButton.SetInfo(179, false, IsNewSkinExist());
			SetCurrentContent();
		}

		/// <summary>
		/// Does nothing if blocks are already shown. Otherwise it hides the old scroll, fills and
		/// shows this one, and records the type so the next SetInfo reopens it.
		/// </summary>
		public void OnBlockTabClick()
		{
			if (currentScroll != blockContent)
			{
				CloseCurrentScroll();
				currentScroll = blockContent;
                OnTabClick(blockTabButton);
				SetBlockList();
				OpenCurrentScroll();
				currentType = ContentDrawType.Block;
			}
		}
		/// <summary>
		/// Same steps as OnBlockTabClick, for shapes.
		/// </summary>
		public void OnShapeTabClick()
		{
			if (currentScroll != shapeContent)
			{
				CloseCurrentScroll();
				currentScroll = shapeContent;
				OnTabClick(shapeTabButton);
				SetShapeList();
				OpenCurrentScroll();
				currentType = ContentDrawType.Shape;
			}
		}
		/// <summary>
		/// Same steps, for tools and resources, recorded as ContentDrawType.Tool.
		/// </summary>
		public void OnResourceTabClick()
		{
			if (currentScroll != resContent)
			{
				CloseCurrentScroll();
				currentScroll = resContent;
				OnTabClick(resTabButton);
				SetResList();
				OpenCurrentScroll();
				currentType = ContentDrawType.Tool;
            }
		}

		/// <summary>
		/// Same steps, for skins.
		/// </summary>
		public void OnSkinTabClick()
		{
			if (currentScroll != skinContent)
			{
				CloseCurrentScroll();
				currentScroll = skinContent;
				OnTabClick(skinTabButton);
				SetSkinList();
				OpenCurrentScroll();
				currentType = ContentDrawType.Skin;
			}
		}

		/// <summary>
		/// currentTabButton must already be set: the old highlight is cleared before the new tab
		/// takes it.
		/// </summary>
		public void OnTabClick(TabDownButtonView tab)
		{
			currentTabButton.SetSelected(false);
			currentTabButton = tab;
			currentTabButton.SetSelected(true);
		}

		/// <summary>
		/// Closes the panel, then opens the level point for the profile's current level.
		/// </summary>
		public void OnCurrentLevelViewOpen()
		{
			Close();
			Singleton<GameManeger>.Instance.mainApp.menuController.OpenLevelPoint(Singleton<GameManeger>.Instance.currentProfile.currentLevel);	 
		}

		public void OnGoldClick()
		{
			// Passes this panel's name to the store panel.
			Singleton<GameManeger>.Instance.mainApp.menuController.OpenStortePanelView("DrawingPanelView");
		}

		/// <summary>
		/// Stops at the first group, in the order blocks, shapes, skins, that holds a new item.
		/// </summary>
		public bool IsNewDrawExist()
		{
			bool isNew = false;
			if(IsNewBlockExist())
			{
				isNew = true;
			}
			else if (IsNewShapesExist())
			{
				isNew = true;
			}
			else if (IsNewSkinExist())
			{
				isNew = true;
			}
			return isNew;
		}
		#endregion


		#region Private methods
		/// <summary>
		/// Shows only the scroll parent for currentType and fills it; anything other than Shape,
		/// Tool or Skin opens blocks. currentTabButton is set to the target before OnTabClick, so
		/// on the first opening OnTabClick clears and reselects that same tab instead of reading an
		/// unset field.
		/// </summary>
		void SetCurrentContent()
		{
			switch(currentType)
			{
				case ContentDrawType.Shape:
					blockContent.parent.gameObject.SetActive(false);
					shapeContent.parent.gameObject.SetActive(true);
					resContent.parent.gameObject.SetActive(false);
					skinContent.parent.gameObject.SetActive(false);
					currentScroll = shapeContent;
					currentTabButton = shapeTabButton;
					OnTabClick(shapeTabButton);
					SetShapeList();
					break;
				case ContentDrawType.Tool:
					blockContent.parent.gameObject.SetActive(false);
					shapeContent.parent.gameObject.SetActive(false);
					resContent.parent.gameObject.SetActive(true);
					skinContent.parent.gameObject.SetActive(false);
					currentScroll = resContent;
					currentTabButton = resTabButton;
					OnTabClick(resTabButton);
					SetResList();
					break;
				case ContentDrawType.Skin:
					blockContent.parent.gameObject.SetActive(false);
					shapeContent.parent.gameObject.SetActive(false);
					resContent.parent.gameObject.SetActive(false);
					skinContent.parent.gameObject.SetActive(true);
					currentScroll = skinContent;
					currentTabButton = skinTabButton;
					OnTabClick(skinTabButton);
					SetSkinList();
					break;
				default:
					blockContent.parent.gameObject.SetActive(true);
					shapeContent.parent.gameObject.SetActive(false);
					resContent.parent.gameObject.SetActive(false);
					skinContent.parent.gameObject.SetActive(false);
					currentScroll = blockContent;
					currentTabButton = blockTabButton;
					OnTabClick(blockTabButton);
					SetBlockList();
					break;
			}
		}

		/// <summary>
		/// Visibility is toggled on the scroll's parent; a null currentScroll is skipped.
		/// </summary>
		void CloseCurrentScroll()
		{
			if (currentScroll != null)
			{
				currentScroll.parent.gameObject.SetActive(false);
			}
		}

		void OpenCurrentScroll()
		{
			if (currentScroll != null)
			{
				currentScroll.parent.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Existing views only refresh their data. Otherwise the content is cleared and rebuilt as
		/// a blank run followed by five sections with header texts 150, 151, 152, 167 and 173, each
		/// taken from a profile block list.
		/// </summary>
		void SetBlockList()
		{
			if (drawingItemViewList != null && drawingItemViewList.Count > 0)
			{
				foreach(DrawingItemView viewer in drawingItemViewList)
				{
					viewer.SetInfo();
				}
			}
			else
			{
				
				Singleton<Help>.Instance.ClearChildObjects(blockContent);
				drawingItemViewList.Clear();
				SetHeaderContent(0, blockContent, false);
				SetHeaderContent(150, blockContent, true);
				SetDrawContent(Singleton<GameManeger>.Instance.currentProfile.DriveBlockList);
				SetHeaderContent(151, blockContent, true);
				SetDrawContent(Singleton<GameManeger>.Instance.currentProfile.BlockList);
				SetHeaderContent(152, blockContent, true);
				SetDrawContent(Singleton<GameManeger>.Instance.currentProfile.SideLeftBlockList);
				SetHeaderContent(167, blockContent, true);
				SetDrawContent(Singleton<GameManeger>.Instance.currentProfile.SideRightBlockList);
				SetHeaderContent(173, blockContent, true);
				SetDrawContent(Singleton<GameManeger>.Instance.currentProfile.DronList);
			}
		}
		/// <summary>
		/// The else-if chain stops at the first list holding a new drawing, and later lists are not
		/// scanned.
		/// </summary>
		bool IsNewBlockExist()
		{
			bool isNew = false;
			if (CheckNewBlock(Singleton<GameManeger>.Instance.currentProfile.DriveBlockList))
			{
				isNew = true;
			}
			else if (CheckNewBlock(Singleton<GameManeger>.Instance.currentProfile.BlockList))
			{
				isNew = true;
			}
			else if (CheckNewBlock(Singleton<GameManeger>.Instance.currentProfile.SideLeftBlockList))
			{
				isNew = true;
			}
			else if (CheckNewBlock(Singleton<GameManeger>.Instance.currentProfile.SideRightBlockList))
			{
				isNew = true;
			}
			else if (CheckNewBlock(Singleton<GameManeger>.Instance.currentProfile.DronList))
			{
				isNew = true;
			}
			return isNew;
		}
		/// <summary>
		/// Blocks without a drawing never count as new.
		/// </summary>
		bool CheckNewBlock(List<Block> blockList)
		{
			bool isNew = false;
			foreach(Block block in blockList)
			{
				if(block.drawing != null && block.drawing.isNew)
				{
					isNew = true;
					break;
				}
			}
			return isNew;
		}

		/// <summary>
		/// Same build-once rule as SetBlockList, with one section for LiteShapeList.
		/// </summary>
		void SetShapeList()
		{
			if (shapeItemViewList != null && shapeItemViewList.Count > 0)
			{
				foreach (ShapeItemView viewer in shapeItemViewList)
				{
					viewer.SetInfo();
				}
			}
			else
			{
				Singleton<Help>.Instance.ClearChildObjects(shapeContent);
				shapeItemViewList.Clear();
				SetHeaderContent(0, shapeContent, false);
				SetHeaderContent(169, shapeContent, true);
				SetShapeContent(Singleton<GameManeger>.Instance.currentProfile.LiteShapeList);
			}
		}

		bool IsNewShapesExist()
		{
			bool isNew = false;
			foreach(Shape shape in Singleton<GameManeger>.Instance.currentProfile.LiteShapeList)
			{
				if (shape.drawing != null && shape.drawing.isNew)
				{
					isNew = true;
					break;
				}
			}
			return isNew;
		}

		/// <summary>
		/// Unlike the other tabs, this always clears and rebuilds: tools under text 165, then
		/// resources under 166. Its views are not kept.
		/// </summary>
		void SetResList()
		{
			Singleton<Help>.Instance.ClearChildObjects(resContent);
			SetHeaderContent(0, resContent, false);
			SetHeaderContent(165, resContent, true);
			SetTollContent(Singleton<GameManeger>.Instance.currentProfile.ToolList);
			SetHeaderContent(166, resContent, true);
			SetResContent(Singleton<GameManeger>.Instance.currentProfile.ResourceList);
		}

		/// <summary>
		/// Same build-once rule, for the profile's skins.
		/// </summary>
		void SetSkinList()
		{
			if (skinItemViewList != null && skinItemViewList.Count > 0)
			{
				foreach (SkinItemView viewer in skinItemViewList)
				{
					viewer.SetInfo();
				}
			}
			else
			{
				Singleton<Help>.Instance.ClearChildObjects(skinContent);
				skinItemViewList.Clear();
				SetHeaderContent(0, skinContent, false);
				SetHeaderContent(179, skinContent, true);
				SetSkinContent(Singleton<GameManeger>.Instance.currentProfile.skinList);
			}
		}
		bool IsNewSkinExist()
		{
			bool isNew = false;
			foreach (Skin skin in Singleton<GameManeger>.Instance.currentProfile.skinList)
			{
				if (skin.isNew)
				{
					isNew = true;
					break;
				}
			}
			return isNew;
		}
		/// <summary>
		/// Each block gets a new cell under blockContent, with the epic prefab for Epic quality and
		/// the normal prefab otherwise. The view is kept so later openings only refresh it.
		/// </summary>
		void SetDrawContent(List<Block> blockList)
		{
			GameObject cell, content;
			DrawingItemView scrollView;
			foreach (Block block in blockList)
			{
				cell = Instantiate(scrollCell, blockContent, false);
				if (block.quality == QualityType.Epic)
				{
					content = Instantiate(scrollEpicItem, cell.transform, false);
				}
				else
				{
					content = Instantiate(scrollItem, cell.transform, false);
				}
				scrollView = content.GetComponent<DrawingItemView>();
				scrollView.SetInfo(block, true);
				drawingItemViewList.Add(scrollView);
			}
		}

		/// <summary>
		/// Tool views are not stored, since SetResList rebuilds them on every opening.
		/// </summary>
		void SetTollContent(List<Tool> toolkList)
		{
			GameObject cell, content;
			ToolItemView scrollView;
			foreach (Tool tool in toolkList)
			{
				cell = Instantiate(scrollCell, resContent, false);
				content = Instantiate(scrollToolItem, cell.transform, false);
				scrollView = content.GetComponent<ToolItemView>();
				scrollView.SetInfo(tool);
			}
		}

		void SetShapeContent(List<Shape> shapeList)
		{
			GameObject cell, content;
			ShapeItemView scrollView;
			foreach (Shape shape in shapeList)
			{
				cell = Instantiate(scrollCell, shapeContent, false);
				content = Instantiate(shapeScrollItem, cell.transform, false);
				scrollView = content.GetComponent<ShapeItemView>();
				scrollView.SetInfo(shape, true);
				shapeItemViewList.Add(scrollView);
			}
		}
		void SetResContent(List<Resource> resList)
		{
			GameObject cell, content;
			ResItemView scrollView;
			foreach (Resource res in resList)
			{
				cell = Instantiate(scrollCell, resContent, false);
				content = Instantiate(scrollResItem, cell.transform, false);
				scrollView = content.GetComponent<ResItemView>();
				scrollView.SetInfo(res);
			}
		}

		void SetSkinContent(List<Skin> skinList)
		{
			GameObject cell, content;
			SkinItemView scrollView;
			foreach (Skin skin in skinList)
			{
				cell = Instantiate(scrollCell, skinContent, false);
				content = Instantiate(scrollSkinItem, cell.transform, false);
				scrollView = content.GetComponent<SkinItemView>();
				scrollView.SetInfo(skin);
				skinItemViewList.Add(scrollView);
			}
		}

		/// <summary>
		/// Adds four cells and puts the header text headerID only in the first, and only when
		/// withHeader is set. For example, (150, blockContent, true) adds one header cell and three
		/// empty ones, while withHeader false adds four blank cells.
		/// </summary>
		void SetHeaderContent(int headerID, Transform content, bool withHeader)
		{
			GameObject cell;
			for (int i = 0; i < 4; i++)
			{
				cell = Instantiate(scrollCell, content, false);
				if (withHeader && i == 0)
				{
					SetTextValue header = Instantiate(headerPrefab, cell.transform).GetComponent<SetTextValue>();
					header.SetText(headerID);
				}
			}
		}
		#endregion
	}
}
