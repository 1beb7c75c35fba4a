using UnityEngine;
using Common;
using Game;
using System.Collections.Generic;

public class Utility : MonoBehaviour
{

    /// <summary>
    /// Each exporter reads a source XML from Assets/Data and writes an encrypted .dat into
    /// StreamingAssets/Game. If the load returns null, the existing .dat is left as it was.
    /// </summary>
    public void OnSetWoordBook()
    {
        string wbPath = Application.dataPath + "/Data/WordBook.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/WordBook.dat";
        Wordbook wb = Singleton<IOManeger>.Instance.LoadObject<Wordbook>(wbPath);
        if (wb != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(wb, toPath);
        }
    }

    public void OnSetEnvironments()
    {
        string wbPath = Application.dataPath + "/Data/Environments.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/Environments.dat";
        Environments wb = Singleton<IOManeger>.Instance.LoadObject<Environments>(wbPath);
        if (wb != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(wb, toPath);
        }
    }

    public void OnSetShapes()
    {
        string wbPath = Application.dataPath + "/Data/Shapes.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/Shapes.dat";
        Shapes wb = Singleton<IOManeger>.Instance.LoadObject<Shapes>(wbPath);
        if (wb != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(wb, toPath);
        }
    }
    public void OnSetMaps()
    {
        string wbPath = Application.dataPath + "/Data/Maps.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/Maps.dat";
        Maps wb = Singleton<IOManeger>.Instance.LoadObject<Maps>(wbPath);
        if (wb != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(wb, toPath);
        }
    }

    public void OnSetSubjects()
    {
        string wbPath = Application.dataPath + "/Data/Subjects.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/Subjects.dat";
        Subjects wb = Singleton<IOManeger>.Instance.LoadObject<Subjects>(wbPath);
        if (wb != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(wb, toPath);
        }
    }

    /// <summary>
    /// Runs the five exports in order. A null load only skips its own file.
    /// </summary>
    public void OnSetAll()
    {
        OnSetWoordBook();
        OnSetEnvironments();
        OnSetShapes();
        OnSetMaps();
        OnSetSubjects();
    }

    public void Try()
    {
        // Logs the list returned for these arguments so it can be checked by eye.
        List<int> ranArray = Common.Singleton<Common.Help>.Instance.GetRandomArray(0, 4, 2, 4);
        foreach (int item in ranArray)
        {
            Debug.Log("Position" + item);
        }
        Debug.Log("====================================================");
    }
}
