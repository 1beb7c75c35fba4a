/*
 * Holds an icon, a header, property views and an animator for a Subject; SetInfo stores nothing,
 * and Close only calls the base PanelView.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class SubjectInfoPanelView : PanelView
	{
		//EXPORT
		public Image img_Icon;
		public Text txt_Header;
		public PropertyView healthView;
		public PropertyView definitionView;
		public PropertyView cargoView;
		public PropertyView speedView;
		public Animator animator;

		public Subject subject;

		private void Start()
		{
		}

		public void SetInfo(Subject inSubject)
		{
		}

		public override void Close()
		{
			base.Close();
		}
	}
}
