/*
 * Forwards tunnel commands to the `TunnelView` held by its model: starting a run, opening and
 * closing the area, losing, finishing and player input. `OpenTunnelArea` activates the view's
 * GameObject before `SetInfo`, and `CloseTunnelArea` lets the view clean up before deactivating
 * it.
 */
using UnityEngine;
using mvc;
using System.Collections.Generic;

namespace Game
{
	public class TunnelController :Controller {

		public TunnelModel model;

		private void Start (){
		}
        public void StartRun()
        {
            model.tunnelView.StartRun();
        }
        public void OpenTunnelArea(Level inStartLevel, Level inEndLevel)
        {
            model.tunnelView.gameObject.SetActive(true);
            model.tunnelView.SetInfo(inStartLevel, inEndLevel);
        }
        public void CloseTunnelArea()
        {
            model.tunnelView.CloseTunnelArea();
            model.tunnelView.gameObject.SetActive(false);
        }

		/// <summary>
		/// The delay is passed unchanged to the view's game-over panel.
		/// </summary>
		public void TunnelLose(float delay){
			model.tunnelView.OpenGameOverPanel (delay);
		}
		public void TunnelFinish(List<Drop> tmpDropList){
			model.tunnelView.OpenFinishPanel (tmpDropList);
		}

		public void SprintFinishEffect(){
			model.tunnelView.SprintFinishEffect ();
		}

		/// <summary>
		/// Left, right and up input is passed straight to the view.
		/// </summary>
		public void OnLeft(){
			model.tunnelView.OnLeft ();
		}
		public void OnRight(){
			model.tunnelView.OnRight ();
		}
		public void OnUp(){
			model.tunnelView.OnUp ();
		}
    }
}
