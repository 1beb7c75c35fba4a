/*
 * Base for the area views: it holds a camera position, rotation and clear flag, which SetCamera
 * hands to the main app's camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class AreaView : mvc.View
	{
		public Vector3 cameraPosition = Vector3.zero;
		public Vector3 cameraRotation = Vector3.zero;
		public CameraClearFlags cameraClearFlag;

		//----------------------------------------------------------------

		public AreaView ()
		{
		}

		public void SetCamera ()
		{
			Common.Singleton<GameManeger>.Instance.mainApp.SetMainCamera (cameraPosition, cameraRotation, cameraClearFlag);
		}
	}
}
