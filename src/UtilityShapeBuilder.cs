/*
 * Editor helper that fills shapeFolder with a box-shaped grid of part prefabs; OnSave re-encrypts
 * the word book the same way Utility.OnSetWoordBook does.
 */
using UnityEngine;
using Common;
using Game;

public class UtilityShapeBuilder : MonoBehaviour
{
    public GameObject partPrefab;
    public Transform shapeFolder;

    public float partSide = 1;

    public int laeyrsNum = 1;
    public int laerHeight = 10;
    public int laerWidth = 10;

    // Use this for initialization
    private void Start()
    {

    }

    /// <summary>
    /// Places laeyrsNum layers along y, laerHeight rows along z and laerWidth columns along x,
    /// partSide apart, at world positions. The defaults give 1 × 10 × 10 = 100 parts, with x and z
    /// from 0 to 9.
    /// </summary>
    public void OnBuild()
    {
        for (int i = 0; i < laeyrsNum; i++)
        {
            for (int z = 0; z < laerHeight; z++)
            {
                for (int x = 0; x < laerWidth; x++)
                {
                    Vector3 pos = new Vector3(x * partSide, i * partSide, z * partSide);
                    Instantiate(partPrefab, pos, Quaternion.identity, shapeFolder);
                }
            }
        }
    }


    public void OnSave()
    {
        string wbPath = Application.dataPath + "/Data/WordBook.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/WordBook.dat";
        Wordbook wb = Singleton<IOManeger>.Instance.LoadObject<Wordbook>(wbPath);
        if (wb != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(wb, toPath);
        }
    }

    public void OnLoad()
    {

        string wbPath = Application.dataPath + "/Data/WordBook.xml";
        Wordbook wb = Singleton<IOManeger>.Instance.LoadObject<Wordbook>(wbPath);

    }
}
