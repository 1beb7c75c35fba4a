/*
 * Sets up the main menu scene. SetInfo refreshes the travel tracks and every menu item through
 * SetMenuInfo, switches to the normal sky and applies the camera. Update keeps the skybox turning
 * with game time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class MenuAreaView : AreaView
	{
		public TravelTracks travelTracks;
		public MenuItemView[] menuItems;

		//---------------------------------------------------------

		public void SetInfo ()
		{
			// set track block
			travelTracks.SetInfo ();
			// set menu info
			SetMenuInfo ();
			// set normal sky
			Common.Singleton<GameManeger>.Instance.mainApp.SetNormalSky ();
			SetCamera ();	
		}

		public void SetMenuInfo ()
		{
			if (menuItems != null && menuItems.Length > 0) {
				foreach (MenuItemView item in menuItems) {
					item.SetInfo ();
				}
			}
		}

		void Update ()
		{
			// sky rotation
			RenderSettings.skybox.SetFloat ("_Rotation", Time.time * 1f);
		}

		public void Close ()
		{
			
		}
	}
}
