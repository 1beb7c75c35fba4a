/*
 * Base panel type that adds only the new-drawing marker image, which HomePanelView toggles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class LevelPanelView : PanelView
    {
        public Image imgIsDrawNew;
    }
}
