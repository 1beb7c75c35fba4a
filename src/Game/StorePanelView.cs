/*
 * Store panel that sells tools for gold and grants gold for watching a rewarded video ad. Start
 * initializes the ads SDK and subscribes to the shared reward video's events. OnGetGold shows a
 * wait panel and requests an ad, and the load, open, close, failure and leave events hide the
 * panel again. SetInfo records which panel opened the store and builds the gold item and the tool
 * list. Open clears the isReward and isToolBy flags, and Close reads them to decide whether the
 * opening panel needs a refresh.
 */
using mvc;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
namespace Game
{
	public class StorePanelView : PanelView
	{
        public Text txtHeader;
        public Transform content;
        public StoreItemView goldItem;
        public Text txt_GoldCount;
        public Text txt_Free;
        public GameObject storeItemPrefab;
        public GameObject storeHeaderPrefab;

        /// <summary>
        /// Shared instance from RewardBasedVideoAd.Instance; its handlers are attached in Start.
        /// </summary>
        RewardBasedVideoAd rewardBasedVideoAd;
        bool isReward;
        bool isToolBy;
        bool isAddGold;
        int rewardAmount;
        /// <summary>
        /// Minimum gold granted per rewarded ad, also passed to the gold item as its count.
        /// </summary>
        int GoldBonusCount = 100;
        /// <summary>
        /// Name of the panel that opened the store, used by Close to choose what to refresh.
        /// </summary>
        string panelView = string.Empty;

        #region Construct

        public StorePanelView() {
        }
        #endregion
        private void Start()
        {
            MobileAds.Initialize(Singleton<GameManeger>.Instance.mainApp.adMobManager.GetAppID());
            rewardBasedVideoAd = RewardBasedVideoAd.Instance;

            // Called when an ad request has successfully loaded.
            rewardBasedVideoAd.OnAdLoaded += rewardBasedVideoAd_OnAdLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideoAd.OnAdFailedToLoad += rewardBasedVideoAd_OnAdFailedToLoad;
            // Called when an ad is shown.
            rewardBasedVideoAd.OnAdOpening += rewardBasedVideoAd_OnAdOpening;
            // Called when the ad starts to play.
            rewardBasedVideoAd.OnAdStarted += rewardBasedVideoAd_OnAdStarted;
            // Called when the ad is closed.
            rewardBasedVideoAd.OnAdClosed += rewardBasedVideoAd_OnAdClosed;
            // Called when the user should be rewarded for watching a video.
            rewardBasedVideoAd.OnAdRewarded += rewardBasedVideoAd_OnAdRewarded;
            // Called when the ad click caused the user to leave the application.
            rewardBasedVideoAd.OnAdLeavingApplication += rewardBasedVideoAd_OnAdLeavingApplication;
        }
        public void SetInfo(string inPanelView)
        {
            panelView = inPanelView;
            Singleton<GameManeger>.Instance.SetText(110, txtHeader);
            Singleton<GameManeger>.Instance.SetText(113, txt_Free);
            Drop drop = Singleton<GameManeger>.Instance.GetDropByType(DropType.Gold);
            goldItem.SetSubjectInfo(drop, 0, GoldBonusCount, SubjectType.Drop, this);
            
            SetGoldCount();
            SetOtherResources();
        }
        public override void Close()
        {
            Singleton<GameManeger>.Instance.isObjectsNotClick = false;
            // A refresh happens only after a reward or a purchase during this opening, and only
            // the drawing panel has one; any other panel name just closes.
            if (isReward || isToolBy)
            {
                isReward = false;
                isToolBy = false;
                switch (panelView)
                {
                    case "DrawingPanelView":
                        Singleton<GameManeger>.Instance.mainApp.menuController.RefreshDrawings();
                        break;
                    default:
                        break;
                }
            }
            base.Close();
        }
        public override void Open()
        {
            isReward = false;
            isToolBy = false;
            Singleton<GameManeger>.Instance.isObjectsNotClick = true;
            base.Open();
        }
        public void OnGetGold()
        {
            // Reset before the request so that no amount from an earlier ad carries over.
            rewardAmount = 0;
            Singleton<GameManeger>.Instance.mainApp.menuController.StartWaitPanel();
            rewardBasedVideoAd.LoadAd(new AdRequest.Builder().Build(), Singleton<GameManeger>.Instance.mainApp.adMobManager.GetRewardAdUnitID());
        }

        public void SetOtherResources()
        {
            // The old children are destroyed and the list is emptied together, so RefreshTools
            // only updates items that still exist.
            Singleton<Help>.Instance.ClearChildObjects(content);
            toolItems.Clear();
            SetTools();
        }
        /// <summary>
        /// Called by store items after a purchase: updates the gold label and has each tool item
        /// reset its buy button.
        /// </summary>
        public void OnToolBuy()
        {
            isToolBy = true;
            SetGoldCount();
            RefreshTools();
        }
        private void rewardBasedVideoAd_OnAdLeavingApplication(object sender, EventArgs e)
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.StopWaitPanel();
        }

        private void rewardBasedVideoAd_OnAdRewarded(object sender, Reward e)
        {
            // The amount is truncated to an int and raised to at least GoldBonusCount: a reward of
            // 10 grants 100, and a reward of 250 grants 250.
            rewardAmount = (int)e.Amount;
            if(rewardAmount< GoldBonusCount)
            {
                rewardAmount = GoldBonusCount;
            }
            // The profile is saved right away. Then the game's gold button, this panel's label,
            // the gold item's effect and the tool buy buttons are refreshed.
            Singleton<GameManeger>.Instance.currentProfile.AddGold(rewardAmount);
            Singleton<GameManeger>.Instance.SaveProfile();
            isReward = true;
            Singleton<GameManeger>.Instance.mainApp.gameController.SetRefGoldButton();
            SetGoldCount();
            goldItem.PlayCountEffect();
            RefreshTools();
        }
        private void rewardBasedVideoAd_OnAdClosed(object sender, EventArgs e)
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.StopWaitPanel();
        }

        private void rewardBasedVideoAd_OnAdStarted(object sender, EventArgs e)
        {

        }

        private void rewardBasedVideoAd_OnAdOpening(object sender, EventArgs e)
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.StopWaitPanel();

        }

        private void rewardBasedVideoAd_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.StopWaitPanel();
        }

        public void rewardBasedVideoAd_OnAdLoaded(object sender, EventArgs e)
        {
            Singleton<GameManeger>.Instance.mainApp.menuController.StopWaitPanel();
            // The wait panel is hidden before the ad is shown; if the ad is not ready, only a log
            // entry is written and no gold is given.
            if (rewardBasedVideoAd.IsLoaded())
            {
                rewardBasedVideoAd.Show();
                Log("Show Reclama", TraceLevel.All);
            }
            else
            {
                Log("Error Loading AD", TraceLevel.All);
            }
        }


        private void SetGoldCount()
        {
            txt_GoldCount.text = Singleton<GameManeger>.Instance.currentProfile.gold.ToString();
        }
        private IEnumerator StartPlusGold(int gold)
        {
            yield return null;
        }
        /// <summary>
        /// Starts at triple size and holds for one second (0.01 times 100). It then shrinks by a
        /// step that grows by 0.01 each pass plus the frame time, clamped so the scale ends at
        /// exactly 1.
        /// </summary>
        private IEnumerator ChangeTextSize(Transform transform)
        {
            float delta = 0.01f;
            float scale = 3.0f;
            transform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForSeconds(delta*100);
            int index = 1;
            while (scale > 1.0f)
            {
                scale -= Time.deltaTime + (delta * index);
                if (scale < 1.0f)
                {
                    scale = 1.0f;
                }
                transform.localScale = new Vector3(scale, scale, scale);
                index++;
                yield return new WaitForSeconds(delta);
            }
        }
        #region Tools
        void SetTools()
        {
            Text header = Instantiate(storeHeaderPrefab, content).GetComponent<Text>();
            Singleton<GameManeger>.Instance.SetText(111, header);
            StoreItemView item;
            int price = 100;
            int count = 10;
            foreach (Tool tool in Singleton<GameManeger>.Instance.currentProfile.ToolList)
            {
                item = Instantiate(storeItemPrefab, content).GetComponent<StoreItemView>();
                // Price scales with tier at 100 gold per tier, so a tier 3 tool costs 300; each
                // item offers 10 units.
                price = tool.tier*100;
                item.SetSubjectInfo(tool, price, count, SubjectType.Tool, this);
                // Kept so that RefreshTools can update the buy buttons without rebuilding the
                // list.
                toolItems.Add(item);
            }
        }
        List<StoreItemView> toolItems = new List<StoreItemView>();
        void RefreshTools()
        {
            if (toolItems != null && toolItems.Count>0)
            {
                foreach (StoreItemView item in toolItems)
                {
                    item.SetBuyButton();
                }
            }
        }
        void SetResource()
        {
            // Adds a resource header and one item for each Kristal resource, priced at 100 for a
            // count of 100.
            Text header = Instantiate(storeHeaderPrefab, content).GetComponent<Text>();
            Singleton<GameManeger>.Instance.SetText(112, header);
            StoreItemView item;
            foreach (Resource res in Singleton<GameManeger>.Instance.currentProfile.ResourceList)
            {
                if (res.type == ResourceType.Kristal)
                {
                    item = Instantiate(storeItemPrefab, content).GetComponent<StoreItemView>();
                    item.SetSubjectInfo(res, 100, 100, SubjectType.Resource, this);
                }
            }
        }
        #endregion
    }
}
