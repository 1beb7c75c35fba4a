/*
 * In SetInfo this view only applies the area camera. On request it plays the particle systems on
 * its drawing and header effect objects, each of which needs a ParticleSystem.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class FinishAreaView : AreaView
	{
		public GameObject drawingEffectObject;
		public GameObject headerEffectObject;

		//------------------------------------------------------

		void Start ()
		{
		}

		public void SetInfo ()
		{
			SetCamera ();	
		}

		public void PlayDrawEffect ()
		{
			// play drawing efect
			drawingEffectObject.GetComponent<ParticleSystem> ().Play ();
		}

		public void PlayHeaderEffect ()
		{
			// play drawing efect
			headerEffectObject.GetComponent<ParticleSystem> ().Play ();
		}
	}
}
