using System.IO;
using Belrorel.Framework.Services.Abstractions;
using UnityEngine;

namespace Belrorel.Framework.Services
{
    /// <summary>
    /// Data files as JSON under the application's persistent data folder.
    /// </summary>
    public class DataService : IDataService
    {
        public void Save(string fileName, object data)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(GetPath(fileName), JsonUtility.ToJson(data));
        }

        /// <summary>
        /// Loads a saved file, or gives null when it was never saved.
        /// </summary>
        public T Load<T>(string fileName) where T : class
        {
            string path = GetPath(fileName);
            return File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : null;
        }

        private string GetPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
    }
}
