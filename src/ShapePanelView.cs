/*
 * Editor panel that turns the ShapePartView children under rootShape into a Shape and writes it as
 * XML to Data/Shapes/Shape_1.xml, deleting any earlier file first. SetColor paints each part with
 * the material for its tier.
 */
using UnityEngine;
using Game;
using Common;

public class ShapePanelView : MonoBehaviour
{

    public Transform rootShape;
    public Material[] tierMaterial;

    public void OnBuildShape()
    {
        string path = Application.dataPath + "/Data/Shapes/Shape_1.xml";

        Shape shape = new Shape();
        Parts parts = new Parts();

        ShapePartView[] children = rootShape.GetComponentsInChildren<ShapePartView>();
        Part part = null;
        Vector3 pos = Vector3.zero;
        int index = 0;
        foreach (ShapePartView item in children)
        {
            part = new Part();
            // i is the child's position in the order GetComponentsInChildren returns.
            part.i = index;
            part.type = item.type;
            part.tir = item.tier;

			pos = rootShape.InverseTransformPoint(item.transform.position);

            part.x = Round(pos.x);
            part.y = Round(pos.y);
            part.z = Round(pos.z);
            parts.PartList.Add(part);
            // Each part adds a need for 10 Normal tools at the part's tier.
            shape.AddNeedTool(part.tir, ToolType.Normal, 10);
            index++;
        }
        

        shape.partsJSONStr = JsonUtility.ToJson(parts);
        Singleton<IOManeger>.Instance.DeleteFile(path);
        Singleton<IOManeger>.Instance.SaveObject(shape, path);
    }

    public void SetColor()
    {
        ShapePartView[] children = rootShape.GetComponentsInChildren<ShapePartView>();
        foreach (ShapePartView item in children)
        {
            // tier is 1-based, so tier 1 uses tierMaterial[0]; every tier must be between 1 and
            // the array length.
            item.SetFullColor(tierMaterial[item.tier - 1]);
        }
    }

    /// <summary>
    /// Returns the value times 100, truncated toward zero to an int in hundredths: 1.237 gives 123
    /// and -0.505 gives -50. newVal is only logged.
    /// </summary>
    private int Round(float value)
    {
        Debug.Log("===============In:" + value);
        float newVal = value;
        int hundredths = (int)(value * 100);
        newVal = hundredths / 100f;
        Debug.Log("===============Out:" + newVal);
        return hundredths;
    }
}
