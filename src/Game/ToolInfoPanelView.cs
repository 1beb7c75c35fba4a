/*
 * Shows a tool's name, description and tier, with the tier text and icon tinted by tier colour,
 * plus the requirements of its craft set. The craft button is enabled only when the set reports
 * crafting available. OnCraft closes the panel and hands the set to the craft view, or shows an
 * error message. Opening and closing drive the animator's IsOpen flag.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class ToolInfoPanelView : PanelView
	{
		//EXPORT
		public Image img_Icon;
		public Text txt_Header;
		public Text txt_Desc;
		public Text txt_Tier;
		public Text txt_Cancel;
		public Transform craftResPanel;
		public Text txt_Craft;
		public Button btn_Craft;
		public ToolItemCountView toolCraftCount;
		public GameObject resCountPrefab;
		public Animator animator;

		//DATA
		public Tool tool;
		private CraftResSet craftSet;

		private void Start()
		{
		}

		public void SetInfo(Tool inTool)
		{
			this.tool = inTool;

			if (tool != null)
			{
				this.craftSet = tool.GetCraftSet();

				GameManeger.Instance.SetText(tool.nameID, txt_Header);
				GameManeger.Instance.SetText(tool.descID, txt_Desc);
				txt_Tier.text = GameManeger.Instance.GetText(157) + " " + tool.tier;
				txt_Tier.color = GameManeger.Instance.mainApp.gameController.GetTierColor(tool.tier);

				GameManeger.Instance.SetText(1, txt_Cancel);

				Sprite sp = GameManeger.Instance.GetAppSprite(tool.icon);
				if (sp != null)
				{
					this.img_Icon.sprite = sp;
					img_Icon.color = GameManeger.Instance.mainApp.gameController.GetTierColor(tool.tier);
				}

				GameManeger.Instance.SetText(171, txt_Craft);
				btn_Craft.interactable = craftSet.isCraftAvailable;

				// Only the first entry of craftNormalToolList is shown, and only when the set
				// needs tools at all.
				if (craftSet.itemToolCount > 0 && craftSet.craftNormalToolList.Count > 0)
				{
					toolCraftCount.gameObject.SetActive(true);
					toolCraftCount.SetInfo(craftSet.craftNormalToolList[0]);
					toolCraftCount.SetEnable(craftSet.isCraftAvailable);
				}
				else
				{
					toolCraftCount.gameObject.SetActive(false);
				}

				GameObject resCount;
				ResourceItemView resView;
				Help.Instance.ClearChildObjects(craftResPanel);
				// Each resource row is enabled when its count reaches itemResCount, e.g. 4 held
				// against 5 needed shows it disabled.
				foreach (Resource res in craftSet.craftResList)
				{
					resCount = Instantiate(resCountPrefab, craftResPanel);
					resView = resCount.GetComponent<ResourceItemView>();
					resView.SetInfo(res);
					resView.SetCount(craftSet.itemResCount);
					resView.SetEnable(res.count >= craftSet.itemResCount);
				}
			}

			// Runs even when inTool is null, so the panel then opens with the previous contents.
			this.animator.SetBool("IsOpen", true);
		}

		/// <summary>
		/// Requires an earlier SetInfo with a non-null tool, because that is where craftSet is set.
		/// </summary>
		public void OnCraft()
		{
			if (craftSet.isCraftAvailable)
			{
				this.Close();
				GameManeger.Instance.mainApp.menuController.OpenCraftView(craftSet);
			}
			else
			{
				GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(70), Vector3.zero, AlertType.Error);
			}
		}

		public override void Close()
		{
			this.animator.SetBool("IsOpen", false);
			base.Close();
		}
	}
}
