/*
 * Shows the current profile's block set on fixed anchor points. SetInfo hides and empties every
 * point, then shows the point that matches each block's index, and Update keeps the skybox
 * turning.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class GameOverAreaView : AreaView
	{
		public BlockPointView[] blockPoints;
		public GameObject drawingEffectObject;

		//----------------------------------------------------------------

		public void SetInfo ()
		{
			ClearBlocksPoints ();
			BlockSet currentSet = Common.Singleton<GameManeger>.Instance.currentProfile.GetCurrentSet ();
			if (currentSet != null && currentSet.BlockList != null) {
				foreach (Block block in currentSet.BlockList) {
					SetBlockPoints (block);
				}
			}
			// back spinning screen
			SetCamera ();	
		}

		void Update ()
		{
			// sky rotation
			RenderSettings.skybox.SetFloat ("_Rotation", Time.time * 1f);
		}

		public void Close ()
		{
			
		}

		/// <summary>
		/// Plaies the draw effect.
		/// </summary>
		public void PlayDrawEffect ()
		{
			// play drawing efect
			drawingEffectObject.GetComponent<ParticleSystem> ().Play ();
		}

		private void ClearBlocksPoints ()
		{
			if (blockPoints != null && blockPoints.Length > 0) {
				foreach (BlockPointView point in blockPoints) {
					// clear gameover blocks
					point.RemoveGameOverBlock ();
					// hide point
					point.gameObject.SetActive (false);
				}
			}
		}

		private void SetBlockPoints (Block block)
		{
			// Blocks with index 0 or below, or with no matching point, are skipped. Only the first
			// point with an equal index receives the block, is shown and starts its effect.
			if (block != null && block.index > 0 && blockPoints != null) {
				foreach (BlockPointView point in blockPoints) {
					if (point.index == block.index) {
						point.AddGameOverBlock (block);
						point.gameObject.SetActive (true);	
						point.StartEffect ();	
						break;
					}
				}
			}
		}
	}
}
