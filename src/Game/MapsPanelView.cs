/*
 * Panel for the profile's maps; SetInfo reorders them and OnOpenMapPanel opens the map view
 * through the menu controller.
 */
using UnityEngine;
using Common;

namespace Game
{
    public class MapsPanelView : PanelView
    {       
        void Start()
        {
        }

        public void SetInfo()
        {
            // Sorts the profile's own MapList in place by floor, ascending, so every other reader
            // of that list sees the new order. List.Sort is not stable, so maps with equal floors
            // may change places.
            Common.Singleton<GameManeger>.Instance.currentProfile.maps.MapList.Sort((x, y) => x.floor.CompareTo(y.floor));
            foreach (var item in Common.Singleton<GameManeger>.Instance.currentProfile.maps.MapList)
            {
            }
        }

        public void OnOpenMapPanel()
        {
            Common.Singleton<GameManeger>.Instance.mainApp.menuController.OpenMapView();
        }

        public void OnJampTunnel()
        {
        }
    }
}
