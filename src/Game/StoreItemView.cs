/*
 * Shows one store offer and buys it. SetSubjectInfo stores the subject, the price, the pack count,
 * the type and the owning store panel, and fills the texts. OnBuyItem spends gold, tells the store
 * panel, adds the item, saves and plays a scale pulse with a sound. SetBuyButton keeps the button
 * in step with the gold.
 */
using mvc;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Game
{
    public class StoreItemView : View
    {
        public Text txtName;
        public Text txtDesc;
        public Text txtCount;
        public Text txtPlusCount;
        public Text txtButton;
        public Button btn_Bay;
        public Image imgIcon;
        public AudioClip putAudioClip;


        /// <summary>
        /// The gold cost of one purchase.
        /// </summary>
        private int price;
        /// <summary>
        /// The amount one purchase adds, shown as "+count".
        /// </summary>
        private int count;
        private Subject subject;
        private SubjectType subjectType;
        private Coroutine lastRoutine;
        private StorePanelView storePanelView;

        #region INIT

        // Use this for initialization
        void Start()
        {

        }

        #endregion

        public void SetSubjectInfo(Subject inSubject, int inPrice, int inCount, SubjectType inSubjectType, StorePanelView inStorePanelView)
        {
            subject = inSubject;
            price = inPrice;
            count = inCount;
            subjectType = inSubjectType;
            storePanelView = inStorePanelView;
            GameManeger.Instance.SetText(subject.nameID, txtName);
            GameManeger.Instance.SetText(subject.descID, txtDesc);
            // This text shows the subject's own count. The pack size goes to txtPlusCount.
            txtCount.text = subject.count.ToString();
            txtPlusCount.text = "+" + count.ToString();
            Sprite _sprite = GameManeger.Instance.GetAppSprite(subject.icon);
            if (_sprite != null)
            {
                imgIcon.sprite = _sprite;
                imgIcon.color = GameManeger.Instance.mainApp.gameController.GetTierColor(subject.tier);
            }
            txtButton.text = price.ToString();
            SetBuyButton();
        }

        /// <summary>
        /// Does nothing when gold is short. The gold is removed and AddItem adds the tool before
        /// the profile is saved, so both are part of that save.
        /// </summary>
        public void OnBuyItem()
        {
            if (GameManeger.Instance.currentProfile.gold >= price)
            {
                GameManeger.Instance.currentProfile.RemoveGold(price);
                GameManeger.Instance.mainApp.gameController.SetRefGoldButton();
                // The store panel is notified before the item is added and saved.
                storePanelView.OnToolBuy();
                AddItem();
                GameManeger.Instance.SaveProfile();
                PlayCountEffect();
                // The count is read again from the subject after the purchase.
                txtCount.text = subject.count.ToString();
                SetBuyButton();
            }
        }

        /// <summary>
        /// Runs after each purchase, so the button turns off once gold drops below the price.
        /// </summary>
        public void SetBuyButton()
        {
            this.btn_Bay.interactable = GameManeger.Instance.currentProfile.gold >= price;
        }
        public void PlayCountEffect()
        {
            // Restarts the pulse so that fast repeated buys do not stack scale routines.
            EndCourotine(lastRoutine);
            lastRoutine = StartCoroutine(ChangeTextSize(txtCount.transform));
            GameManeger.Instance.mainApp.audioManager.PlaySound2D(putAudioClip);
        }

        public void SetCount(int count)
        {
            txtCount.text = count.ToString();
        }

        void AddItem()
        {
            // Only tools are handled. Any other subject type spends gold but adds nothing here.
            switch (subjectType)
            {
                case SubjectType.Tool:
                // A clone carrying the pack count is added, so the subject shown in the store
                // keeps its own count.
                Tool tool = ((Tool)subject).GetClone();
                tool.count = count;
                GameManeger.Instance.currentProfile.AddTool(tool);
                break;
            }
        }


        /// <summary>
        /// Shrinks the text from four times its size back to normal. Each step takes off the frame
        /// time plus 0.01 times the step index, then waits 0.01 s. Without the frame time, the sum
        /// reaches 3 after about 24 steps.
        /// </summary>
        IEnumerator ChangeTextSize(Transform inTransform)
        {
            float delta = 0.01f;
            float scale = 4f;
            int index = 1;
            while (scale > 1)
            {
                scale -= Time.deltaTime + delta * index;
                if (scale < 1)
                {
                    scale = 1;
                }

                inTransform.localScale = new Vector3(scale, scale, scale);
                index++;
                yield return new WaitForSeconds(delta);
            }
            // Forces an exact scale of 1 in case the loop ended with a rounding error.
            inTransform.localScale = new Vector3(1, 1, 1);
        }
    }
}
