/*
 * Fills four fixed property views with the current profile's numa health, defence, carrying and
 * speed. It also drives an animator's IsOpen flag, setting it true when filled and false just
 * before the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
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
            // The numa is read from the profile on every call, so reopening the panel shows
            // current values.
            numa = Common.Singleton<GameManeger>.Instance.currentProfile.numa;
            healthView.SetInfo(numa.health.ToString(), string.Empty, "0031", (int)ShapePropertyLabel.health);
            definitionView.SetInfo(numa.defence.ToString(), string.Empty, "shield2", (int)ShapePropertyLabel.defence);
            cargoView.SetInfo(numa.carrying.ToString(), string.Empty, "carrying", (int)ShapePropertyLabel.carrying);
            // Speed passes the raw label ID 156, where the other three pass ShapePropertyLabel
            // members.
            speedView.SetInfo(numa.speed.ToString(), string.Empty, "0066", 156);
            animator.SetBool("IsOpen", true);
        }
        public override void Close()
        {
            animator.SetBool("IsOpen", false);
            base.Close();
        }
    }
}
