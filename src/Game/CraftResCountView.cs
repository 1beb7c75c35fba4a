/*
 * Shows a counter for one crafting input (a resource, a tool or gold) as two numbers: count, the
 * amount taken, and allCount, what remains of startCount. The Set*Info methods choose the icon and
 * tint and reset both numbers. The SetCount overloads then update the numbers as amounts are used,
 * and SetEnable recolors the remaining number.
 */
using mvc;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class CraftResCountView : View
	{
        public Image imgFrame;
        public Text txtCount;
        public Text txtAllCount;
        public Image imgIcon;

        /// <summary>
        /// Captured in Awake from txtCount's initial color, then applied to txtAllCount by
        /// SetEnable.
        /// </summary>
        Color enableTextColor;
        public Color disableTextColor;
        public Resource resource;
        public Tool tool;
        int startCount;
        int allCount;
        int count;

        #region Construct

        public CraftResCountView()
        {
		}
        #endregion
        private void Awake()
        {
            enableTextColor = txtCount.color;
        }
        public void SetResInfo(Resource res)
        {
            resource = res;
            Sprite icon = Singleton<GameManeger>.Instance.GetAppSprite(resource.icon);
            // If the sprite is not found, the previous icon and colors stay; only the resource
            // path also tints the frame.
            if (icon != null)
            {
                imgIcon.sprite = icon;
                imgIcon.color = Singleton<GameManeger>.Instance.mainApp.gameController.GetTierColor(resource.tier);
                imgFrame.color = imgIcon.color;
            }
            SetStartCount(resource.count);
        }
        public void SetToolInfo(Tool inTool)
        {
            tool = inTool;
            Sprite icon = Singleton<GameManeger>.Instance.GetAppSprite(tool.icon);
            if (icon != null)
            {
                imgIcon.sprite = icon;
                imgIcon.color = Singleton<GameManeger>.Instance.mainApp.gameController.GetTierColor(tool.tier);
            }
            SetStartCount(tool.count);
        }
        public void SetGoldInfo(int inCount)
        {
            SetStartCount(inCount);
        }

        /// <summary>
        /// Recomputes from startCount on every call: with startCount 10 and inCount 3, allCount
        /// shows 7 and count shows 3.
        /// </summary>
        public void SetCount(int inCount)
        {
            allCount = startCount - inCount;
            count = inCount;
            txtAllCount.text = allCount.ToString();
            txtCount.text = count.ToString();
        }
        /// <summary>
        /// Subtracts from the current allCount rather than from startCount, so repeated calls
        /// accumulate: allCount 7 with inCount 2 gives 5, while count shows restCount directly.
        /// </summary>
        public void SetCount(int inCount, int restCount)
        {
            allCount -= inCount;
            count = restCount;
            txtAllCount.text = allCount.ToString();
            txtCount.text = count.ToString();
        }
        public void SetStartCount(int inCount)
        {
            startCount = inCount;
            allCount = startCount;
            count = 0;
            txtAllCount.text = allCount.ToString();
            txtCount.text = count.ToString();
        }
        /// <summary>
        /// Here the total comes from inAllCount, and inCount is shown as already taken without
        /// being subtracted from it.
        /// </summary>
        public void SetStartCount(int inCount, int inAllCount)
        {
            startCount = inAllCount;
            allCount = inAllCount;
            count = inCount;
            txtAllCount.text = allCount.ToString();
            txtCount.text = count.ToString();
        }
        public void SetEnable(bool isEnable)
        {
            if(isEnable)
            {
                txtAllCount.color = enableTextColor;
            }
            else
            {
                txtAllCount.color = disableTextColor;
            }
        }
    }
}
