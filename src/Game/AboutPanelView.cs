/*
 * Edits one level's generation settings in a panel. SetInfo loads a level and its tunnel set
 * through the game manager and copies selected numbers into input fields, and OnSet parses the
 * fields back into the same objects. The two methods share endLevel and tunnelSet, so SetInfo has
 * to run before OnSet. Opening the panel sets the manager's isObjectsNotClick flag and closing it
 * clears the flag.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class AboutPanelView : PanelView
	{
        public Text txtHeader;

        public InputField inTier;
        public InputField inLength;
        public InputField inminPlCount;
        public InputField inmaxPlCount;

        public InputField inMoved;
        public InputField inFly;
        public InputField inTurel;
        public InputField inFlyFly;

        public InputField inmaxTileCount;
        public InputField inminTileCount;

        /// <summary>
        /// Set by SetInfo and written back by OnSet; null until SetInfo has run.
        /// </summary>
        Level endLevel;
        TunnelSet tunnelSet;

        #region Construct

        public AboutPanelView()
        {
		}
        #endregion
        public void SetInfo()
        {
            Singleton<GameManeger>.Instance.SetText(90, txtHeader);
            // The level is fetched with the fixed arguments 0 and 101, and its tunnelSetID then
            // selects the tunnel set.
            endLevel = Singleton<GameManeger>.Instance.maps.GetLevelMap(0, 101);
            tunnelSet = Singleton<GameManeger>.Instance.GetTunnelSet(endLevel.tunnelSetID);
            inTier.text = endLevel.tier.ToString();
            inLength.text = endLevel.length.ToString();
            inminPlCount.text = tunnelSet.minPlCount.ToString();
            inmaxPlCount.text = tunnelSet.maxPlCount.ToString();

            // Fixed indexes read the first two entries of EnemyList and the first entry of each
            // other list, so each list needs that many entries or indexing throws.
            inMoved.text = tunnelSet.EnemyList[0].percent.ToString();
            inFly.text = tunnelSet.EnemyList[1].percent.ToString();
            inTurel.text = tunnelSet.SideEnemyList[0].percent.ToString();
            inFlyFly.text = tunnelSet.FlyEnemyList[0].percent.ToString();

            inmaxTileCount.text = tunnelSet.PlatformList[0].maxTileCount.ToString();
            inminTileCount.text = tunnelSet.PlatformList[0].minTileCount.ToString();
        }
        public void OnSet()
        {
            // int.Parse throws on empty or non-numeric text, and any fields parsed before the
            // failing one have already been written.
            endLevel.tier = int.Parse(inTier.text);
            endLevel.length = int.Parse(inLength.text);
            tunnelSet.minPlCount = int.Parse(inminPlCount.text);
            tunnelSet.maxPlCount = int.Parse(inmaxPlCount.text);

            tunnelSet.EnemyList[0].percent = int.Parse(inMoved.text);
            tunnelSet.EnemyList[1].percent = int.Parse(inFly.text);
            tunnelSet.SideEnemyList[0].percent = int.Parse(inTurel.text);
            tunnelSet.FlyEnemyList[0].percent = int.Parse(inFlyFly.text);

            tunnelSet.PlatformList[0].maxTileCount = int.Parse(inmaxTileCount.text);
            tunnelSet.PlatformList[0].minTileCount = int.Parse(inminTileCount.text);
        }

        public override void Close()
        {
            Singleton<GameManeger>.Instance.isObjectsNotClick = false;
            base.Close();
        }
        public override void Open()
        {
            Singleton<GameManeger>.Instance.isObjectsNotClick = true;
            base.Open();
        }
    }
}
