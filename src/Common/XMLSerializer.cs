namespace Common
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml.Serialization;
    using UnityEngine;
    public class XMLSerializer : Common.Singleton<Common.XMLSerializer>
    {
        // Methods
        public T DeserializeObjectFromEncryptedFile<T>(string filePath)
        {
            T t = default(T);
            Stream stream = null;
            try
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                MemoryStream memoryStream = new MemoryStream();
                Encoding encoding = Encoding.GetEncoding("UTF-8");
                if (filePath.Contains("://"))
                {
                    var www = new WWW(filePath);
                    while (!www.isDone)
                    { }

                    stream = new MemoryStream(www.bytes);
                }
                else
                {
                    stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                provider.Key = Encoding.UTF8.GetBytes(sKey);
                provider.IV = Encoding.UTF8.GetBytes(sKey);
                ICryptoTransform transform = provider.CreateDecryptor();
                CryptoStream stream3 = new CryptoStream(stream, transform, CryptoStreamMode.Read);
                StreamWriter writer = new StreamWriter(memoryStream, encoding);
                writer.Write(new StreamReader(stream3, encoding).ReadToEnd());
                writer.Flush();
                memoryStream.Seek(0L, SeekOrigin.Begin);
                t = (T)xmlSerializer.Deserialize(memoryStream);
                memoryStream.Close();
                writer.Close();
                stream.Close();
                Common.Singleton<Help>.Instance.AddLogMessage("Deserialize Object:" + typeof(T), this.GetType().Name, TraceLevel.All);
            }
            catch (Exception exception)
            {
                Common.Singleton<Help>.Instance.AddLogMessage("Deserialize Object:" + typeof(T) + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return t;
        }

        public bool SerializeObjectToEncryptedFile_old(object obj, string filePath)
        {
            bool flag = false;
            if ((obj != null) && !string.IsNullOrEmpty(filePath))
            {
                try
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                    Encoding encoding = Encoding.GetEncoding("UTF-8");
                    MemoryStream memoryStream = new MemoryStream();
                    xmlSerializer.Serialize(memoryStream, obj);
                    DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                    provider.Key = Encoding.UTF8.GetBytes(sKey);
                    provider.IV = Encoding.UTF8.GetBytes(sKey);
                    ICryptoTransform transform = provider.CreateEncryptor();
                    FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                    CryptoStream stream3 = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    byte[] buffer = new byte[(int)memoryStream.Length];
                    memoryStream.Read(buffer, 0, buffer.Length);
                    stream3.Write(buffer, 0, buffer.Length);
                    stream3.Close();
                    stream.Close();
                    memoryStream.Close();
                    flag = true;
                    Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType(), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType() + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + (obj != null ? obj.GetType().ToString() : "null") + " Not valid parameters.", this.GetType().Name, TraceLevel.Messages);
            }
            return flag;
        }

        public bool SerializeObjectToEncryptedFile(object obj, string filePath)
        {
            bool flag = false;
            if ((obj != null) && !string.IsNullOrEmpty(filePath))
            {
                try
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                    Encoding encoding = Encoding.GetEncoding("UTF-8");
                    MemoryStream memoryStream = new MemoryStream();
                    StreamWriter streamWriter = new StreamWriter(memoryStream, encoding);
                    xmlSerializer.Serialize(streamWriter, obj);
                    DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                    provider.Key = Encoding.UTF8.GetBytes(sKey);
                    provider.IV = Encoding.UTF8.GetBytes(sKey);
                    ICryptoTransform transform = provider.CreateEncryptor();
                    FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                    CryptoStream stream3 = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    byte[] buffer = new byte[(int)memoryStream.Length];
                    memoryStream.Read(buffer, 0, buffer.Length);
                    stream3.Write(buffer, 0, buffer.Length);
                    stream3.Close();
                    stream.Close();
                    memoryStream.Close();
                    streamWriter.Close();
                    flag = true;
                    Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType(), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType() + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + (obj != null ? obj.GetType().ToString() : "null") + " Not valid parameters.", this.GetType().Name, TraceLevel.Messages);
            }
            return flag;
        }

        public bool SerializeObjectToFile(object obj, string filePath)
        {
            bool flag = false;
            if ((obj != null) && !string.IsNullOrEmpty(filePath))
            {
                try
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                    Encoding encoding = Encoding.GetEncoding("UTF-8");
                    StreamWriter streamWriter = new StreamWriter(filePath, false, encoding);
                    xmlSerializer.Serialize(streamWriter, obj);
                    streamWriter.Close();
                    flag = true;
                    Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType(), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType() + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + (obj != null ? obj.GetType().ToString() : "null") + " Not valid parameters.", this.GetType().Name, TraceLevel.Messages);
            }
            return flag;
        }

        public T DeserializeObjectFromFile<T>(string filePath)
        {
            T t = default(T);
            Stream stream = null;
            try
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                if (filePath.Contains("://"))
                {
                    var www = new WWW(filePath);
                    while (!www.isDone)
                    { }

                    stream = new MemoryStream(www.bytes);
                }
                else
                {
                    stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                t = (T)xmlSerializer.Deserialize(stream);
                stream.Close();
                Common.Singleton<Help>.Instance.AddLogMessage("Deserialize Object:" + typeof(T), this.GetType().Name, TraceLevel.All);
            }
            catch (Exception exception)
            {
                Common.Singleton<Help>.Instance.AddLogMessage("Deserialize Object:" + typeof(T) + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return t;
        }

        public T DeserializeObjectFromRijEncryptedFile<T>(string filePath)
        {
            T t = default(T);
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                try
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    byte[] inputBuffer = File.ReadAllBytes(filePath);
                    RijndaelManaged managed = CreateRijndaelManaged();
                   
                    ICryptoTransform transform = managed.CreateDecryptor();
                    byte[] buffer2 = transform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
                    MemoryStream memoryStream = new MemoryStream();
                    StreamWriter writer = new StreamWriter(memoryStream);
                    writer.Write(Encoding.UTF8.GetString(buffer2));
                    writer.Flush();
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    t = (T)xmlSerializer.Deserialize(memoryStream);
                    memoryStream.Close();
                    writer.Close();
                   
                    Common.Singleton<Help>.Instance.AddLogMessage("Rijndael Deserialize Object:" + typeof(T), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Common.Singleton<Help>.Instance.AddLogMessage("Rijndael Deserialize Object:" + typeof(T) + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Common.Singleton<Help>.Instance.AddLogMessage("Rijndael Deserialize Object:" + typeof(T) + " Error: file not exist or empty file path.", this.GetType().Name, TraceLevel.Error);
            }
            return t;
        }

        public bool SerializeObjectToRijEncryptedFile(object obj, string filePath)
        {
            bool flag = false;
            if ((obj != null) && !string.IsNullOrEmpty(filePath))
            {
                try
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                    Encoding encoding = Encoding.GetEncoding("UTF-8");
                    MemoryStream memoryStream = new MemoryStream();
                    xmlSerializer.Serialize(memoryStream, obj);
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    byte[] inputBuffer = new byte[(int)memoryStream.Length];
                    memoryStream.Read(inputBuffer, 0, inputBuffer.Length);
                    memoryStream.Close();

                    RijndaelManaged managed = CreateRijndaelManaged();
                    ICryptoTransform transform = managed.CreateEncryptor();
                    byte[] buffer2 = transform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
                    File.WriteAllBytes(filePath, buffer2);
                  
                    flag = true;
                    Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object to Rijndael encripted file:" + obj.GetType(), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object to Rijndael encripted file:" + obj.GetType() + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Common.Singleton<Help>.Instance.AddLogMessage("Serialize Object to Rijndael encripted file:" + (obj != null ? obj.GetType().ToString() : "null") + " Not valid parameters.", this.GetType().Name, TraceLevel.Messages);
            }
            return flag;
        }

        private RijndaelManaged CreateRijndaelManaged()
        {
            RijndaelManaged managed = new RijndaelManaged();
            byte[] bytes = Encoding.UTF8.GetBytes(this.sKey);
            byte[] destinationArray = new byte[16];
            Array.Copy(bytes, 0, destinationArray, 0, Math.Min(bytes.Length, destinationArray.Length));
            managed.Key = destinationArray;
            managed.IV = destinationArray;
            managed.Mode = CipherMode.CBC;
            managed.Padding = PaddingMode.PKCS7;
            return managed;
        }

        private string GenerateKey()
        {
            DESCryptoServiceProvider provider = (DESCryptoServiceProvider)DES.Create();
            return Encoding.ASCII.GetString(provider.Key);
        }

        private void DecryptStream(string filePath, Stream stream)
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Key = Encoding.ASCII.GetBytes(sKey);
            provider.IV = Encoding.ASCII.GetBytes(sKey);
            FileStream stream2 = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            ICryptoTransform transform = provider.CreateDecryptor();
            CryptoStream stream3 = new CryptoStream(stream2, transform, CryptoStreamMode.Read);
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(new StreamReader(stream3).ReadToEnd());
            writer.Flush();
        }

        public void EncryptStream(Stream inpStream, string filePath)
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Key = Encoding.ASCII.GetBytes(sKey);
            provider.IV = Encoding.ASCII.GetBytes(sKey);
            ICryptoTransform transform = provider.CreateEncryptor();
            FileStream output = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            CryptoStream stream3 = new CryptoStream(output, transform, CryptoStreamMode.Write);
            inpStream.Position = 0L;
            byte[] buffer = new byte[inpStream.Length];
            inpStream.Read(buffer, 0, buffer.Length);
            stream3.Write(buffer, 0, buffer.Length);
            stream3.Close();
            output.Close();
        }

        // Fields
        private readonly string sKey = "asa%??vX";
    }
}
