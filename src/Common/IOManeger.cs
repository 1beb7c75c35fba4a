/*
 * Maps object names to .dat file paths and hands encrypted XML reading and writing of those files
 * to the XMLSerializer singleton. It also offers helpers for plain XML files, raw strings, file
 * deletion and UTF-8 conversion. Game data lives in a Game subfolder of the streaming assets
 * folder. Profile data sits directly in the persistent data folder, because profilesPath is empty.
 * Each public load, save or delete first builds its path with SetDataFilePath or
 * SetProfileFilePath, then passes that path to the matching helper, so reads, writes and deletes
 * of one name always meet on the same file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using Common;
using System.Text;

namespace Common
{
    public class IOManeger : Singleton<IOManeger>
    {
        #region Extetion Lists
        /// <summary>
        /// Appended to every object name and profile guid before a path is built. Reads, writes and
        /// deletes all use the same suffix, so they resolve to one file.
        /// </summary>
        private string gameObjDatExtension = ".dat";
        #endregion

        #region Path Lists
        /// <summary>
        /// Subfolder passed to SetDataFilePath for game objects, so the name Level1 becomes
        /// &lt;streamingAssets&gt;/Game/Level1.dat.
        /// </summary>
        private string gamePath = "Game";
        /// <summary>
        /// Empty, so SetProfileFilePath skips its subfolder step and a profile named abc resolves
        /// to &lt;persistentDataPath&gt;/abc.dat.
        /// </summary>
        private string profilesPath = string.Empty;
        #endregion

        /// <summary>
        /// Returns whatever the encrypted deserializer yields for the Game .dat file. The
        /// default(T) start value is always replaced by that call's result.
        /// </summary>
        public T LoadGameObject<T>(string objectName)
        {
            T result = default(T);
            string filePath = SetDataFilePath(gamePath, objectName + gameObjDatExtension);
            result = LoadEncriptedObject<T>(filePath);
            return result;
        }

        public T LoadProfileObject<T>(string objectName)
        {
            T result = default(T);
            string filePath = SetProfileFilePath(profilesPath, objectName + gameObjDatExtension);
            result = LoadEncriptedObject<T>(filePath);
            return result;
        }

        /// <summary>
        /// Writes "&lt;streamingAssets&gt;/Game/&lt;objectName&gt;.dat" encrypted. This is the
        /// location LoadGameObject reads from.
        /// </summary>
        public bool SaveGameObject(object obj, string objectName)
        {
            bool result = false;
            string filePath = SetDataFilePath(gamePath, objectName + gameObjDatExtension);
            result = SaveEncriptedObject(obj, filePath);
            return result;
        }

        public bool SaveProfileObject(object obj, string objectName)
        {
            bool result = false;
            string filePath = SetProfileFilePath(profilesPath, objectName + gameObjDatExtension);
            result = SaveEncriptedObject(obj, filePath);
            return result;
        }

        /// <summary>
        /// Uses the guid as the file name, so this removes the file that SaveProfileObject wrote
        /// under the same guid. Returns false when that file is absent or the delete throws.
        /// </summary>
        public bool DeleteProfile(string guid)
        {
            bool result = false;
            string filePath = SetProfileFilePath(profilesPath, guid + gameObjDatExtension);
            result = DeleteFile(filePath);
            return result;
        }

        #region Save & Load Help Funcation
        public T LoadObject<T>(string filePath)
        {
            T result = default(T);
            result = Singleton<XMLSerializer>.Instance.DeserializeObjectFromFile<T>(filePath);
            return result;
        }
        public T LoadEncriptedObject<T>(string filePath)
        {
            T result = default(T);
            result = Singleton<XMLSerializer>.Instance.DeserializeObjectFromEncryptedFile<T>(filePath);
            return result;
        }
        public bool SaveObject(object obj, string filePath)
        {
            bool result = false;
            result = Singleton<XMLSerializer>.Instance.SerializeObjectToFile(obj, filePath);
            return result;
        }
        public bool SaveEncriptedObject(object obj, string filePath)
        {
            bool result = false;
            result = Singleton<XMLSerializer>.Instance.SerializeObjectToEncryptedFile(obj, filePath);
            return result;
        }


        /// <summary>
        /// The false append flag makes the writer replace any existing content. Any exception is
        /// logged at Error level and reported as a false return instead of being rethrown.
        /// </summary>
        public bool SaveStringToFile(string saveStr, string filePath)
        {
            bool result = false;
            try
            {
                bool appendFile = false;

                StreamWriter writer = new StreamWriter(filePath, appendFile);
                writer.Write(saveStr);
                writer.Close();
                result = true;
                Singleton<Help>.Instance.AddLogMessage("Save String To File:"+ filePath, this.GetType().Name, TraceLevel.All);
            }
            catch (Exception ex)
            {
                Singleton<Help>.Instance.AddLogMessage("Save String To File:" + filePath + " Error:" + ex.Message, this.GetType().Name, TraceLevel.Error);
            }
            return result;
        }

        /// <summary>
        /// Checks existence first, so a missing path is logged at Messages level rather than as an
        /// error. Only a File.Delete that completes returns true.
        /// </summary>
        public bool DeleteFile(string filePath)
        {
            bool result = false;
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                    result = true;
                    Singleton<Help>.Instance.AddLogMessage("Successfull deleted file by path:" + filePath,  this.GetType().Name, TraceLevel.All);
                }
                catch (Exception ex)
                {
                    Singleton<Help>.Instance.AddLogMessage("Delete File by path:" + filePath + " Error:" + ex.Message,  this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Singleton<Help>.Instance.AddLogMessage("Delete File by path:" + filePath + " Not Exist.",  this.GetType().Name, TraceLevel.Messages);
            }
            return result;
        }

        #endregion

        #region Convert Help Function
        /// <summary>
        /// Decodes the whole array as UTF-8 and is the inverse of StringToUTF8ByteArray below.
        /// </summary>
        public string UTF8ByteArrayToString(Byte[] characters)
        {
            string result = string.Empty;
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            result = encoding.GetString(characters);
            return result;
        }
        public Byte[] StringToUTF8ByteArray(string xmlString)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(xmlString);
            return byteArray;
        }
        #endregion

        #region Path Control

        /// <summary>
        /// Joins parts with forward slashes: streamingAssetsPath, then the subfolder if one is
        /// given, then the file name. A null or empty filePath yields
        /// &lt;streamingAssets&gt;/&lt;fileName&gt;.
        /// </summary>
        public string SetDataFilePath(string filePath,string fileName)
        {
            string path = Application.streamingAssetsPath + "/";
            if (!string.IsNullOrEmpty(filePath))
            {
                path = path + filePath + "/";
            }
            path = path + fileName;
            return path;
        }
        /// <summary>
        /// Same joining rule as SetDataFilePath, but rooted at Application.persistentDataPath.
        /// </summary>
        public string SetProfileFilePath(string filePath, string fileName)
        {
            string path = Application.persistentDataPath + "/";
            if (!string.IsNullOrEmpty(filePath))
            {
                path = path + filePath + "/";
            }
            path = path + fileName;
            return path;
        }

        #endregion

    }
}
