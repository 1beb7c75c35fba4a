/*
 * Sets up an exit marker for a level. Every child tile under tileFolder gets the given material.
 * The icon shows either the level's resource sprite, tinted by the tier color, or a fixed fallback
 * sprite in white. dangeanPoint is shown only for LevelType.Dange levels.
 */
using UnityEngine;
using mvc;
using Common;
using UnityEngine.UI;

namespace Game
{
    public class ExitView : View
    {
        // Инициализация переменных
        public Transform tileFolder;
        public GameObject dangeanPoint;
        public Image imgIcon;
        #region UNITY METHODS
        // Use this for initialization
        void Start()
        {
        }
        #endregion

        public void SetInfo(Level inLevel, Material tileMat)
        {           
            // Each direct child must carry a TilePlatformView, or GetComponent returns null and
            // the call throws.
            foreach (Transform tile in tileFolder)
            {
                tile.gameObject.GetComponent<TilePlatformView>().SetMaterial(tileMat);
            }

            // A level whose resType finds no resource falls back to the fixed sprite below, drawn
            // untinted.
            Resource resource = Singleton<GameManeger>.Instance.GetResourceByType(inLevel.resType);
            if(resource != null)
            {
                Sprite sprite = Singleton<GameManeger>.Instance.GetAppSprite(resource.icon);
                if(sprite != null)
                {
                    imgIcon.sprite = sprite;
                    imgIcon.color = Singleton<GameManeger>.Instance.mainApp.gameController.GetTierColor(inLevel.tier);
                }
                // The icon is shown even when the sprite lookup returned null, keeping whatever
                // sprite it had before.
                imgIcon.gameObject.SetActive(true);
            }
            else
            {
                Sprite sprite = Singleton<GameManeger>.Instance.GetAppSprite("Home_H");
                if (sprite != null)
                {
                    imgIcon.sprite = sprite;
                    imgIcon.color = Color.white;
                }
                imgIcon.gameObject.SetActive(true);
            }
            // Hidden first so a reused view doesn't keep the marker from an earlier level; only
            // LevelType.Dange turns it back on.
            dangeanPoint.SetActive(false);
            switch (inLevel.type)
            {
                case LevelType.Dange:
                    dangeanPoint.SetActive(true);
                    break;
            }
        }
    }
}
