/*
 * Sits at the root of the application and, on Awake, fills the GameManeger registries from the
 * assets assigned in the inspector, then gathers the controllers. ClearAllDictionary runs first.
 * Prefabs and materials are then registered by name with their array index, sprites and fonts by
 * name with the object itself, and finally the Controller components are collected.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace mvc
{
    public class BaseApplication : Element
    {
        public TraceLevel traceLevel;

        #region Components

        /// <summary>
        /// Starts as an empty array so controllers never returns null before Awake runs.
        /// </summary>
        Controller[] m_controllers = new Controller[0];
        public Controller[] controllers
        {
            get { return m_controllers; }
        }
        #endregion

        #region Global Unity

        // This has to be in the application that contains all other arrays.
        public GameObject[] appPrefabs;
        public Sprite[] appSprites;
        public Material[] appMaterials;
        public AudioClip[] gameMusicList;
        public Font[] fontList;

        #endregion UnityBefab

        public void Awake()
        {
            Singleton<GameManeger>.Instance.ClearAllDictionary();
            SetAppPrefabs();
            SetAppSprites();
            SetAppMaterials();
            SetAppFonts();
            SetControllerList();
        }

        private void SetAppPrefabs()
        {
            if (appPrefabs != null && appPrefabs.Length > 0)
            {
                // The registered index is the prefab's place in appPrefabs, so reordering the
                // array changes what each name points to.
                int position = 0;
                foreach (GameObject item in appPrefabs)
                {
                    Singleton<GameManeger>.Instance.AddAppPrefab(item.name, position);
                    position++;
                }
            }
        }

        private void SetAppSprites()
        {
            if (appSprites != null && appSprites.Length > 0)
            {
                foreach (Sprite item in appSprites)
                {
                    Singleton<GameManeger>.Instance.AddAppSprite(item.name, item);
                }
            }
        }

        private void SetAppMaterials()
        {
            if (appMaterials != null && appMaterials.Length > 0)
            {
                int position = 0;
                foreach (Material item in appMaterials)
                {
                    Singleton<GameManeger>.Instance.AddAppMaterials(item.name, position);
                    position++;
                }
            }
        }

        private void SetAppFonts()
        {
            if (fontList != null && fontList.Length > 0)
            {
                foreach (Font item in fontList)
                {
                    Singleton<GameManeger>.Instance.AddAppFont(item.name, item);
                    Debug.Log("Add to fonts list " + item.name);
                }
            }
        }

        private void SetControllerList()
        {
            // GetComponentsInChildren includes this object's own components and skips inactive
            // children, so controllers under disabled objects are left out.
            m_controllers = GetComponentsInChildren<Controller>();
            Log("Reset Controllers list in Awake Scene.Find " + m_controllers.Length + " controllers.", TraceLevel.All);
        }

    }
}
