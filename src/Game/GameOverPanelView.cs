/*
 * Shows the game-over screen with its own music and, for sprint levels that earned gold, pops the
 * gold total in after a delay and hides it again. SetInfo starts that reveal as lastRoutine only
 * when gold is above zero and the level is a non-null Sprint level. OnClose returns to the main
 * menu for a null or sprint level and to the level's point otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class GameOverPanelView : PanelView
    {
        public Text txtHeader;
        public Text txtDesc;
        public Text txt_GoldCollect;
        public Text txtGold;
        public Transform goldTransform;
        public AudioClip bgMusik;
        public AudioClip goldClip;
        
        private Level currentLevel;
        private Coroutine lastRoutine;

        

        /// <summary>
        /// The gold block is hidden first, so it stays hidden when the sprint condition fails, and
        /// a reveal left from an earlier call is ended.
        /// </summary>
        public void SetInfo(Level startLevel, int sprintAllGold)
        {
            this.goldTransform.gameObject.SetActive(false);
            GameManeger.Instance.mainApp.audioManager.StopMusic();
            GameManeger.Instance.mainApp.audioManager.PlayMusic(bgMusik, true);
            GameManeger.Instance.SetText(700, txtHeader);
            GameManeger.Instance.SetText(701, txtDesc);

            currentLevel = startLevel;
            EndCourotine(lastRoutine);

            // The null check comes before reading type; all three conditions must hold for the
            // gold to show.
            if (sprintAllGold > 0 && currentLevel != null &&  currentLevel.type == LevelType.Sprint)
            {
                this.txtGold.text = "+ " + sprintAllGold.ToString();

                GameManeger.Instance.SetText(692, txt_GoldCollect);
                lastRoutine = StartCoroutine(StartFinish());
            }
        }

        public void OnClose()
        {
            Close();

            if (currentLevel == null)
            {
                GameManeger.Instance.mainApp.menuController.OpenMainMenuView();
            }
            else
            {
                if (currentLevel.type == LevelType.Sprint)
                {
                    GameManeger.Instance.mainApp.menuController.OpenMainMenuView();
                }
                else
                {
                    GameManeger.Instance.mainApp.menuController.OpenLevelPoint(currentLevel);
                }
            }
            
        }

        /// <summary>
        /// Menu music replaces the game-over music that SetInfo started.
        /// </summary>
        public override void Close()
        {
            GameManeger.Instance.mainApp.menuController.StopTip();
            GameManeger.Instance.mainApp.PlayMenuMusic();
            base.Close();
            GameManeger.Instance.mainApp.gameController.CloseGameOver();
        }       

        /// <summary>
        /// Same shrink as the finish panel, from scale 4 down to exactly 1 at a rising pace.
        /// </summary>
        IEnumerator ChangeTextSize(Transform transform)
        {
            float delta = 0.01f;
            float scale = 4f;
            int index = 1;

            while (scale > 1f)
            {
                scale = scale - Time.deltaTime - (delta * index);
                if (scale < 1f)
                {
                    scale = 1f;
                }
                transform.localScale = new Vector3(scale, scale, scale);
                index++;

                yield return new WaitForSeconds(delta);
            }

        }

        /// <summary>
        /// Timeline: 1.5 s wait, gold pop and effect, then 5 s on screen before the block hides.
        /// </summary>
        IEnumerator StartFinish()
        {
            yield return new WaitForSeconds(1.5f);
            this.goldTransform.gameObject.SetActive(true);
            GameManeger.Instance.mainApp.audioManager.PlaySound2D(goldClip);

            yield return ChangeTextSize(this.goldTransform);

            GameManeger.Instance.mainApp.gameController.PlayGODrawingEffect();

            yield return new WaitForSeconds(5f);
            
            this.goldTransform.gameObject.SetActive(false);
        }
    }
}
