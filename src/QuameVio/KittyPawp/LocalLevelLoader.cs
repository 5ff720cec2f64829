/*
 * Reads levels as JSON text assets through Unity's Resources and writes them as JSON files to the
 * level folder under Application.dataPath, using FullInspector's Json.NET serializer both ways.
 */
using System;
using System.IO;
using FullInspector;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Reads levels from Resources/LevelData and writes them beside the program.
    /// </summary>
    public class LocalLevelLoader
    {
        const string folder = "/DynamicAssets/Resources/LevelData/";

        /// <summary>
        /// The level in Resources/LevelData/name; null when it is missing or unreadable.
        /// </summary>
        public LevelData LoadFromResources(string name)
        {
            // The name has no file extension, as Resources.Load expects, so "level_1" looks up
            // LevelData/level_1.
            TextAsset textAsset = Resources.Load("LevelData/" + name, typeof(TextAsset)) as TextAsset;
            if (textAsset == null)
            {
                return null;
            }
            try
            {
                return SerializationHelpers.DeserializeFromContent<LevelData, JsonNetSerializer>(textAsset.text);
            }
            catch (Exception e)
            {
                Debug.LogError("Cannot read level " + name + ": " + e.Message);
                return null;
            }
        }

        public void Save(string fileName, LevelData levelData)
        {
            string filePath = Application.dataPath + folder + fileName;
            // Creates the folder if it is absent; an existing file with the same name is
            // overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, SerializationHelpers.SerializeToContent<LevelData, JsonNetSerializer>(levelData));
        }
    }
}
