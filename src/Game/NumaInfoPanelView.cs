using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
    /// <summary>
    /// Info panel whose open state is driven by the animator's "IsOpen" flag.
    /// </summary>
    public class NumaInfoPanelView : PanelView
    {
        public Image img_Icon;

        public Text txt_Header;
        public PropertyView healthView;
        public PropertyView definitionView;
        public PropertyView cargoView;
        public PropertyView speedView;
        public GameObject propertyPrefab;
        public Transform propertyPanel;
        public Animator animator;

        private Numa numa;
        // Start is called before the first frame update
        void Start()
        {
        }

        public void SetInfo()
        {
            numa = Common.Singleton<GameManeger>.Instance.currentProfile.numa;
            // Only stores the profile numa and starts the open animation.
            animator.SetBool("IsOpen", true);
        }
        public override void Close()
        {
            animator.SetBool("IsOpen", false);
            base.Close();
        }
    }
}
