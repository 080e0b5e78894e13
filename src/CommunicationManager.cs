using System;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Reads the platform software's JSON files.
/// </summary>
public static class CommunicationManager
{
    /// <summary>
    /// Reads the file as code page 1252, decrypts it when encrypted (with the key GPSpecialImporter
    /// uses) and deserializes it as the given type; null when any step fails.
    /// </summary>
    public static object ImportClass(string path, Type type, bool encrypted)
    {
        try
        {
            string content = File.ReadAllText(path, System.Text.Encoding.GetEncoding(1252));
            if (encrypted)
            {
                content = EncryptionHelper.Decrypt(content, "ENCRYPTION_KEY_PLACEHOLDER");
            }
            return JsonConvert.DeserializeObject(content, type);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
