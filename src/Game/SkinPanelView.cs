/*
 * Shows a skin's name and description and, for an uncrafted skin, a gold price with a buy button
 * that is enabled only when the profile's gold covers it. Opening a skin marked new clears that
 * mark and saves the profile. OnBuy spends the gold and marks the skin crafted. OnDrawingVisible
 * then opens the drawing panel after a purchase or a new skin, and otherwise only shows it.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class SkinPanelView : PanelView
	{
		//EXPORT
		public Text txt_Header;
		public Text txt_Desc;
		public Text txt_Buy;
		public Button btn_Buy;
		public GoldItemCountView goldLevelCount;
		public GameObject buyPanel;
		public AudioClip buyAudioClip;

		//DATA
		public Skin skin;
		private bool isBuy;
		private bool isNew;
		private bool isAvailableBuy;

		public void SetInfo(Skin inSkin)
		{
			this.skin = inSkin;
			if(skin != null)
			{
				GameManeger.Instance.SetText(skin.nameID, txt_Header);
				GameManeger.Instance.SetText(skin.descID, txt_Desc);

				buyPanel.SetActive(!skin.isCraft);
				if(skin.isCraft == false)
				{
					goldLevelCount.SetCount(skin.count);

					// The price may equal the gold held, e.g. a price of 100 with 100 gold is
					// affordable, while 99 gold is not.
					isAvailableBuy = (skin.count <= GameManeger.Instance.currentProfile.gold);

					goldLevelCount.SetEnable(isAvailableBuy);
					GameManeger.Instance.SetText(600, txt_Buy);

					btn_Buy.interactable = isAvailableBuy;
				}

				if(skin.isNew)
				{
					skin.isNew = false;
					GameManeger.Instance.SaveProfile();
					isNew = true;
				}
				else
				{
					isNew = false;
				}
			}
		}

		public override void Close()
		{
			GameManeger.Instance.mainApp.menuController.StopTip();
			base.Close();
			Common.Singleton<GameManeger>.Instance.mainApp.gameController.CloseSkinViewArea();
		}

		public void OnDrawingVisible()
		{
			Close();

			if(isBuy || isNew)
			{
				GameManeger.Instance.mainApp.menuController.OpenDrawingPanelView();
			}
			else
			{
				GameManeger.Instance.mainApp.menuController.VisibleDrawingPanelView(true);
			}
		}

		/// <summary>
		/// Uses the affordability from the latest SetInfo, and the buy panel is hidden once the
		/// gold is spent.
		/// </summary>
		public void OnBuy()
		{
			if(isAvailableBuy)
			{
				isBuy = true;

				GameManeger.Instance.currentProfile.RemoveGold(skin.count);
				skin.isCraft = true;
				GameManeger.Instance.SaveProfile();

				buyPanel.SetActive(false);
				GameManeger.Instance.mainApp.audioManager.PlaySound2D(buyAudioClip);
				GameManeger.Instance.mainApp.gameController.PlaySkinBuyEffect();
			}
		}
	}
}
