/*
 * Draws a value as image fill amounts on up to three layered bars, mapping inMin..inMax linearly
 * onto 0..1 the same way in each setter. SetInfo sets the top of the range, SetCompareValue splits
 * a value and a comparison value across the bars, and ResetValues clears them.
 */
using Common;
using mvc;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SliderView : mvc.View
    {
        public Image content;
        public Image lowContent;
        public Image LargeContent;
        public Image img_Icon;
        public Text txt_Value;

        public Color smallColor = Color.red;
        public bool ifSmallValue = false;
        public float inMin = 0;
        public float inMax = 1;
        private float outMin = 0;
        private float outMax = 1;
    

        public void SetValue(float value)
        {
            // With inMax 100, a value of 25 gives 0.25, which is under 0.3 and turns the bar
            // smallColor when ifSmallValue is set.
            content.fillAmount = GetAmount(value);
            if (ifSmallValue && content.fillAmount < 0.3)
            {
                content.color = smallColor;
            }
        }

        public void SetLargeValue(float value)
        {
            LargeContent.fillAmount = GetAmount(value);
            if (ifSmallValue && LargeContent.fillAmount < 0.3)
            {
                LargeContent.color = smallColor;
            }
        }

        public void SetInfo(int maxValue)
        {
            inMax = maxValue;
        }

        public void SetTextValue(float value)
        {
            // The colour test reads content.fillAmount, so SetValue should run first for the text
            // colour to match the same value.
            if (txt_Value != null)
            {
                txt_Value.text = value.ToString();
                if (ifSmallValue && content.fillAmount < 0.3)
                {
                    txt_Value.color = smallColor;
                }
            }
        }

        public void SetCompareValue(float value, float compValue)
        {
            // The smaller value fills content and the larger fills LargeContent or lowContent
            // behind it: with inMax 100, value 60 and compValue 40 give content 0.4 and
            // LargeContent 0.6. The bar not written keeps its old fill.
            if (value > compValue)
            {
                content.fillAmount = (compValue - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
                LargeContent.fillAmount = (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
            }
            else
            {
                lowContent.fillAmount = (compValue - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
                content.fillAmount = (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
            }
        }

        public void ResetValues()
        {
            ResetContent(content);
            ResetContent(lowContent);
            ResetContent(LargeContent);
        }

        public void SetCustomValue(string strText)
        {
            txt_Value.text = strText;
        }

        public void SetMaxValue()
        {
            ResetValues();
            lowContent.fillAmount = 1f;
        }

        /// <summary>
        /// The null check lets views that lack lowContent or LargeContent still reset.
        /// </summary>
        private void ResetContent(Image inContent) {
            if (inContent != null)
            {
                inContent.fillAmount = 0;
            }
        }

        private float GetAmount(float value)
        {
            return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
        }

    }
}
