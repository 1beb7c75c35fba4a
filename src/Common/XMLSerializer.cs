/*
 * Converts objects to and from XML files in three forms: plain UTF-8 text, DES-encrypted and
 * Rijndael-encrypted, with every key built from the single sKey string. Each Serialize method
 * builds an XmlSerializer for the object's runtime type, and each Deserialize method builds one
 * for the requested T. All of them catch exceptions, log success or failure through the Help
 * singleton, and return false or default(T) instead of throwing. A file must be read back by the
 * reader of the same form, since each form sets up its cipher differently. Inheriting
 * Singleton<XMLSerializer> gives the class a shared Instance.
 */
namespace Common
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml.Serialization;
    using UnityEngine;
    public class XMLSerializer : Singleton<XMLSerializer>
    {
        // Methods
        public T DeserializeObjectFromEncryptedFile<T>(string filePath)
        {
            // Reads a DES-encrypted XML file written by SerializeObjectToEncryptedFile; the result
            // stays default(T), which is null for reference types, whenever any step throws,
            // including when filePath is null.
            T result = default(T);
            Stream stream = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                MemoryStream memoryStream = new MemoryStream();
                Encoding encoding = Encoding.GetEncoding("UTF-8");
                if (filePath.Contains("://"))
                {
                    var www = new WWW(filePath);
                    // Spins until the download finishes, blocking the calling thread so the method
                    // can stay synchronous.
                    while (!www.isDone)
                    { }

                    stream = new MemoryStream(www.bytes);
                }
                else
                {
                    // FileShare.Read lets other readers open the same file while it is being
                    // decrypted.
                    stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                // Key and IV are both taken from the UTF-8 bytes of sKey, as on the encrypting
                // side, so files written with one sKey value can only be read while sKey keeps
                // that value.
                provider.Key = Encoding.UTF8.GetBytes(sKey);
                provider.IV = Encoding.UTF8.GetBytes(sKey);
                ICryptoTransform transform = provider.CreateDecryptor();
                CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read);
                StreamWriter writer = new StreamWriter(memoryStream, encoding);
                // Decrypts the whole file as UTF-8 text and rewrites it into memoryStream, giving
                // XmlSerializer a seekable in-memory copy instead of the forward-only
                // CryptoStream.
                writer.Write(new StreamReader(cryptoStream, encoding).ReadToEnd());
                writer.Flush();
                // The writer left the position at the end of the data; without rewinding,
                // Deserialize would see nothing and throw.
                memoryStream.Seek(0L, SeekOrigin.Begin);
                result = (T)xmlSerializer.Deserialize(memoryStream);
                memoryStream.Close();
                writer.Close();
                stream.Close();
                Singleton<Help>.Instance.AddLogMessage("Deserialize Object:" + typeof(T), this.GetType().Name, TraceLevel.All);
            }
            catch (Exception exception)
            {
                Singleton<Help>.Instance.AddLogMessage("Deserialize Object:" + typeof(T) + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
            }
            finally
            {
                // Closes the source even when decryption or deserialization threw; on the success
                // path it was already closed above, and a second Close has no effect.
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same DES encryption as SerializeObjectToEncryptedFile, but XmlSerializer writes
        /// straight into the MemoryStream with its default encoding instead of through a UTF-8
        /// StreamWriter.
        /// </summary>
        public bool SerializeObjectToEncryptedFile_old(object obj, string filePath)
        {
            bool result = false;
            // A null obj or an empty path writes nothing, logs at Messages level and returns
            // false.
            if ((obj != null) && !string.IsNullOrEmpty(filePath))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                    MemoryStream memoryStream = new MemoryStream();
                    xmlSerializer.Serialize(memoryStream, obj);
                    DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                    provider.Key = Encoding.UTF8.GetBytes(sKey);
                    provider.IV = Encoding.UTF8.GetBytes(sKey);
                    ICryptoTransform transform = provider.CreateEncryptor();
                    // FileMode.Create replaces any existing file at filePath.
                    FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                    CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                    // Rewinds so the complete serialized XML is copied into buffer.
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    byte[] buffer = new byte[(int)memoryStream.Length];
                    memoryStream.Read(buffer, 0, buffer.Length);
                    cryptoStream.Write(buffer, 0, buffer.Length);
                    // Closing the CryptoStream pads and writes the final block and also closes the
                    // file stream, so it must come before stream.Close, or that last block could
                    // not be written.
                    cryptoStream.Close();
                    stream.Close();
                    memoryStream.Close();
                    result = true;
                    Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType(), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType() + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + (obj != null ? obj.GetType().ToString() : "null") + " Not valid parameters.", this.GetType().Name, TraceLevel.Messages);
            }
            return result;
        }

        /// <summary>
        /// Produces the DES-encrypted file that DeserializeObjectFromEncryptedFile reads: the XML
        /// is written through a UTF-8 StreamWriter into memory, copied out whole and pushed through
        /// the encryptor into filePath.
        /// </summary>
        public bool SerializeObjectToEncryptedFile(object obj, string filePath)
        {
            bool result = false;
            if ((obj != null) && !string.IsNullOrEmpty(filePath))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                    Encoding encoding = Encoding.GetEncoding("UTF-8");
                    MemoryStream memoryStream = new MemoryStream();
                    StreamWriter streamWriter = new StreamWriter(memoryStream, encoding);
                    xmlSerializer.Serialize(streamWriter, obj);
                    DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                    provider.Key = Encoding.UTF8.GetBytes(sKey);
                    provider.IV = Encoding.UTF8.GetBytes(sKey);
                    ICryptoTransform transform = provider.CreateEncryptor();
                    FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                    CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    byte[] buffer = new byte[(int)memoryStream.Length];
                    memoryStream.Read(buffer, 0, buffer.Length);
                    cryptoStream.Write(buffer, 0, buffer.Length);
                    cryptoStream.Close();
                    stream.Close();
                    memoryStream.Close();
                    streamWriter.Close();
                    result = true;
                    Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType(), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType() + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + (obj != null ? obj.GetType().ToString() : "null") + " Not valid parameters.", this.GetType().Name, TraceLevel.Messages);
            }
            return result;
        }

        /// <summary>
        /// Writes unencrypted XML to filePath, replacing any existing file because the StreamWriter
        /// is opened with append set to false; DeserializeObjectFromFile reads the result back.
        /// </summary>
        public bool SerializeObjectToFile(object obj, string filePath)
        {
            bool result = false;
            if ((obj != null) && !string.IsNullOrEmpty(filePath))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                    Encoding encoding = Encoding.GetEncoding("UTF-8");
                    StreamWriter streamWriter = new StreamWriter(filePath, false, encoding);
                    xmlSerializer.Serialize(streamWriter, obj);
                    streamWriter.Close();
                    result = true;
                    Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType(), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + obj.GetType() + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Singleton<Help>.Instance.AddLogMessage("Serialize Object:" + (obj != null ? obj.GetType().ToString() : "null") + " Not valid parameters.", this.GetType().Name, TraceLevel.Messages);
            }
            return result;
        }

        /// <summary>
        /// Reads unencrypted XML from a local path or a "://" URL, using the same WWW download as
        /// the encrypted reader, and returns default(T) on any failure.
        /// </summary>
        public T DeserializeObjectFromFile<T>(string filePath)
        {
            T result = default(T);
            Stream stream = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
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
                // The raw stream is deserialized directly, so the file's byte-order mark or XML
                // declaration decides the text encoding.
                result = (T)xmlSerializer.Deserialize(stream);
                stream.Close();
                Singleton<Help>.Instance.AddLogMessage("Deserialize Object:" + typeof(T), this.GetType().Name, TraceLevel.All);
            }
            catch (Exception exception)
            {
                Singleton<Help>.Instance.AddLogMessage("Deserialize Object:" + typeof(T) + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a file written by SerializeObjectToRijEncryptedFile; unlike the other readers it
        /// accepts only an existing local file, and a missing file or empty path is logged as an
        /// error without entering the try block.
        /// </summary>
        public T DeserializeObjectFromRijEncryptedFile<T>(string filePath)
        {
            T result = default(T);
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    byte[] inputBuffer = File.ReadAllBytes(filePath);
                    RijndaelManaged rijndael = CreateRijndaelManaged();
                   
                    ICryptoTransform transform = rijndael.CreateDecryptor();
                    // The whole file is decrypted in one TransformFinalBlock call, which also
                    // strips the PKCS7 padding; corrupt or mismatched data makes this call or the
                    // later Deserialize throw, and that exception is caught below.
                    byte[] decryptedBuffer = transform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
                    MemoryStream memoryStream = new MemoryStream();
                    StreamWriter writer = new StreamWriter(memoryStream);
                    // The plaintext is decoded as UTF-8, then re-encoded by a default StreamWriter
                    // into memory before it is deserialized.
                    writer.Write(Encoding.UTF8.GetString(decryptedBuffer));
                    writer.Flush();
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    result = (T)xmlSerializer.Deserialize(memoryStream);
                    memoryStream.Close();
                    writer.Close();
                   
                    Singleton<Help>.Instance.AddLogMessage("Rijndael Deserialize Object:" + typeof(T), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Singleton<Help>.Instance.AddLogMessage("Rijndael Deserialize Object:" + typeof(T) + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Singleton<Help>.Instance.AddLogMessage("Rijndael Deserialize Object:" + typeof(T) + " Error: file not exist or empty file path.", this.GetType().Name, TraceLevel.Error);
            }
            return result;
        }

        /// <summary>
        /// Serializes obj to XML in memory, encrypts the bytes in one pass with the settings from
        /// CreateRijndaelManaged, and writes them with File.WriteAllBytes, replacing any existing
        /// file.
        /// </summary>
        public bool SerializeObjectToRijEncryptedFile(object obj, string filePath)
        {
            bool result = false;
            if ((obj != null) && !string.IsNullOrEmpty(filePath))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                    MemoryStream memoryStream = new MemoryStream();
                    xmlSerializer.Serialize(memoryStream, obj);
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    byte[] inputBuffer = new byte[(int)memoryStream.Length];
                    memoryStream.Read(inputBuffer, 0, inputBuffer.Length);
                    memoryStream.Close();

                    RijndaelManaged rijndael = CreateRijndaelManaged();
                    ICryptoTransform transform = rijndael.CreateEncryptor();
                    // PKCS7 pads to whole 16-byte blocks and always adds at least one byte: 100
                    // bytes of XML become 112, and 96 bytes also become 112.
                    byte[] encryptedBuffer = transform.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
                    File.WriteAllBytes(filePath, encryptedBuffer);
                  
                    result = true;
                    Singleton<Help>.Instance.AddLogMessage("Serialize Object to Rijndael encripted file:" + obj.GetType(), this.GetType().Name, TraceLevel.All);
                }
                catch (Exception exception)
                {
                    Singleton<Help>.Instance.AddLogMessage("Serialize Object to Rijndael encripted file:" + obj.GetType() + " Error:" + exception.Message, this.GetType().Name, TraceLevel.Error);
                }
            }
            else
            {
                Singleton<Help>.Instance.AddLogMessage("Serialize Object to Rijndael encripted file:" + (obj != null ? obj.GetType().ToString() : "null") + " Not valid parameters.", this.GetType().Name, TraceLevel.Messages);
            }
            return result;
        }

        /// <summary>
        /// Builds the cipher for both Rijndael methods, so they always agree on key, IV, mode and
        /// padding.
        /// </summary>
        private RijndaelManaged CreateRijndaelManaged()
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            byte[] keyBytes = Encoding.UTF8.GetBytes(this.sKey);
            byte[] key = new byte[16];
            // The key is fixed at 16 bytes: up to the first 16 UTF-8 bytes of sKey are copied, and
            // a shorter string leaves the remaining positions zero, so a 10-byte string fills
            // positions 0 to 9 only.
            Array.Copy(keyBytes, 0, key, 0, Math.Min(keyBytes.Length, key.Length));
            rijndael.Key = key;
            // The same 16 bytes serve as the IV, which fits because the default Rijndael block
            // size is 128 bits.
            rijndael.IV = key;
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.PKCS7;
            return rijndael;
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
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            ICryptoTransform transform = provider.CreateDecryptor();
            CryptoStream cryptoStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Read);
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(new StreamReader(cryptoStream).ReadToEnd());
            writer.Flush();
        }

        /// <summary>
        /// DES-encrypts everything in inpStream into filePath, with key and IV taken from the ASCII
        /// bytes of sKey; unlike the Serialize methods, it lets any exception reach the caller.
        /// </summary>
        public void EncryptStream(Stream inpStream, string filePath)
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Key = Encoding.ASCII.GetBytes(sKey);
            provider.IV = Encoding.ASCII.GetBytes(sKey);
            ICryptoTransform transform = provider.CreateEncryptor();
            FileStream output = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
            // Rewinds first so the whole stream is encrypted, wherever its position was left.
            inpStream.Position = 0L;
            byte[] buffer = new byte[inpStream.Length];
            inpStream.Read(buffer, 0, buffer.Length);
            cryptoStream.Write(buffer, 0, buffer.Length);
            cryptoStream.Close();
            output.Close();
        }

        // Fields
        private readonly string sKey = "asa%??vX";
    }
}
