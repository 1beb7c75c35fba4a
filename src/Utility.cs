/*
 * Editor-side converters. Each loads a source XML file under the project's Data folder and saves
 * it as an encrypted .dat under StreamingAssets/Game, one method per data set: word book,
 * environments, shapes, maps and subjects. When a load returns null the save is skipped, so any
 * existing .dat is left as it was. OnSetAll runs the five in that order and continues past a
 * skipped one.
 */
using UnityEngine;
using Common;
using Game;
using System.Collections.Generic;

public class Utility : MonoBehaviour
{

    public void OnSetWoordBook()
    {
        // In the editor, Application.dataPath is the project's Assets folder, so both paths point
        // inside the project.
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
        string fromPath = Application.dataPath + "/Data/Environments.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/Environments.dat";
        Environments environments = Singleton<IOManeger>.Instance.LoadObject<Environments>(fromPath);
        if (environments != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(environments, toPath);
        }
    }

    public void OnSetShapes()
    {
        string fromPath = Application.dataPath + "/Data/Shapes.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/Shapes.dat";
        Shapes shapes = Singleton<IOManeger>.Instance.LoadObject<Shapes>(fromPath);
        if (shapes != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(shapes, toPath);
        }
    }
    public void OnSetMaps()
    {
        string fromPath = Application.dataPath + "/Data/Maps.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/Maps.dat";
        Maps maps = Singleton<IOManeger>.Instance.LoadObject<Maps>(fromPath);
        if (maps != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(maps, toPath);
        }
    }

    public void OnSetSubjects()
    {
        string fromPath = Application.dataPath + "/Data/Subjects.xml";
        string toPath = Application.dataPath + "/StreamingAssets/Game/Subjects.dat";
        Subjects subjects = Singleton<IOManeger>.Instance.LoadObject<Subjects>(fromPath);
        if (subjects != null)
        {
            Singleton<IOManeger>.Instance.SaveEncriptedObject(subjects, toPath);
        }
    }

    public void OnSetAll()
    {
        OnSetWoordBook();
        OnSetEnvironments();
        OnSetShapes();
        OnSetMaps();
        OnSetSubjects();
    }

    /// <summary>
    /// Logs each value returned by Help.GetRandomArray(0, 4, 2, 4), then a separator line.
    /// </summary>
    public void Try()
    {
        List<int> ranArray = Singleton<Help>.Instance.GetRandomArray(0, 4, 2, 4);
        foreach (int item in ranArray)
        {
            Debug.Log("Position" + item);
        }
        Debug.Log("====================================================");
    }
}
