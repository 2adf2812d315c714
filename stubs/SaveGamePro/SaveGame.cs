// Stand-in for the save-game package (not available here): stores values as JSON files and images
// as PNG files, each under settings.BasePath + identifier exactly.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace BayatGames.SaveGamePro
{
    /// <summary>
    /// Where a save goes: the file is BasePath + identifier.
    /// </summary>
    public class SaveGameSettings
    {
        public string BasePath;
    }

    /// <summary>
    /// Saves, loads, lists and deletes files named by identifier under a settings' BasePath.
    /// </summary>
    public static class SaveGame
    {
        /// <summary>
        /// Serializes every instance field (public or not) and no properties, so engine structs and
        /// plain game classes round-trip as they are.
        /// </summary>
        private class FieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> properties = new List<JsonProperty>();
                for (System.Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        JsonProperty property = CreateProperty(field, memberSerialization);
                        property.Readable = true;
                        property.Writable = true;
                        properties.Add(property);
                    }
                }
                return properties;
            }
        }

        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static void Save<T>(string identifier, T value, SaveGameSettings settings)
        {
            string path = settings.BasePath + identifier;
            File.WriteAllText(path, JsonConvert.SerializeObject(value, jsonSettings));
            EngineHost.Print("file", "written " + path);
        }

        /// <summary>
        /// Returns defaultValue when no file has this identifier.
        /// </summary>
        public static T Load<T>(string identifier, T defaultValue, SaveGameSettings settings)
        {
            string path = settings.BasePath + identifier;
            if (!File.Exists(path))
            {
                return defaultValue;
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), jsonSettings);
        }

        public static void SaveImage(string identifier, Texture2D texture, SaveGameSettings settings)
        {
            string path = settings.BasePath + identifier;
            File.WriteAllBytes(path, texture.EncodeToPNG());
            EngineHost.Print("file", "written " + path);
        }

        public static Texture2D LoadImage(string identifier, SaveGameSettings settings)
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(settings.BasePath + identifier));
            return texture;
        }

        public static void Delete(string identifier, SaveGameSettings settings)
        {
            string path = settings.BasePath + identifier;
            if (File.Exists(path))
            {
                File.Delete(path);
                EngineHost.Print("file", "deleted " + path);
            }
        }

        public static bool Exists(string identifier, SaveGameSettings settings)
        {
            return File.Exists(settings.BasePath + identifier);
        }

        /// <summary>
        /// The files in the folder BasePath + identifier ("" lists BasePath itself).
        /// </summary>
        public static FileInfo[] GetFiles(string identifier, SaveGameSettings settings)
        {
            return new DirectoryInfo(settings.BasePath + identifier).GetFiles();
        }
    }
}
