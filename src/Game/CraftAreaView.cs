/*
 * Sets up the crafting scene. SetInfo empties the drawing and subject anchor points, hands the
 * set's item, type and block type to the craft machine view, and applies the area camera.
 * StarCraftAnimation forwards to that machine.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class CraftAreaView : AreaView
	{
		public Transform drawingPoint;
		public Transform craftSubjectPoint;
		public CraftMachineView craftMachine;

		//----------------------------------------------------------------

		void Start ()
		{
		}

		public void SetInfo (CraftResSet set)
		{
			ClearArea ();
			craftMachine.SetInfo (set.craftItem, set.type, set.blockType);

			SetCamera ();	
		}

		public void StarCraftAnimation ()
		{
			craftMachine.StartCraftAnimation ();
		}

		public void Close ()
		{
			
		}

		private void ClearArea ()
		{
			Common.Singleton<Common.Help>.Instance.ClearChildObjects (drawingPoint);
			Common.Singleton<Common.Help>.Instance.ClearChildObjects (craftSubjectPoint);
		}
	}
}
