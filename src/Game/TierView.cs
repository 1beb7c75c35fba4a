/*
 * Recolors a set of meshes by copying a material's properties into one chosen material slot on
 * each renderer, with one slot for the tier and another for the skin. A slot index below 0, the
 * default, turns that kind of recolor off.
 */
using UnityEngine;

namespace Game
{
    public class TierView : mvc.View
    {
        public GameObject[] meshObject;
        public int tierMaterialIndex = -1;
        public int skinMaterialIndex = -1;

        public void SetTierMaterial(int tier)
        {
            if (meshObject != null && meshObject.Length > 0 && tierMaterialIndex >= 0)
            {
                foreach (GameObject obj in meshObject)
                {
                    // Copying properties into the existing slot leaves the renderer's other
                    // materials in place; the index must be below each renderer's material count.
                    obj.GetComponent<Renderer>().materials[tierMaterialIndex].CopyPropertiesFromMaterial((GameManeger.Instance.mainApp.gameController.GetTierMaterial(tier)));
                }
            }
        }

        public void SetSkinMaterial(Skin skin)
        {
            if (meshObject != null && meshObject.Length > 0 && skinMaterialIndex >=0)
            {
                foreach (GameObject obj in meshObject)
                {
                    obj.GetComponent<Renderer>().materials[skinMaterialIndex].CopyPropertiesFromMaterial(GameManeger.Instance.GetAppMaterial(skin.material));
                }
            }
        }

    }

}
