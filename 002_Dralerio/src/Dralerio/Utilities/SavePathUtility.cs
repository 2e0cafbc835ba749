using System.IO;
using UnityEngine;

namespace Dralerio.Utilities
{
    /// <summary>
    /// Where the player's save lives: the platform persistent path, which DataSerialization checks
    /// its result against.
    /// </summary>
    public static class SavePathUtility
    {
        /// <summary>
        /// The persistent folder (the platform creates it).
        /// </summary>
        public static string persistentDataPath
        {
            get { return Application.persistentDataPath; }
        }

        /// <summary>
        /// The full path of a save file that already exists in the persistent folder, or null when
        /// there is none (the caller then builds the path itself).
        /// </summary>
        public static string GetPersistentFile(string fileName)
        {
            var path = Path.Combine(persistentDataPath, fileName);
            return File.Exists(path) ? path : null;
        }
    }
}
