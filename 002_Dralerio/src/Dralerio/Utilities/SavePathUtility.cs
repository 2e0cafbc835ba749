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
        /// The persistent folder, created when missing; null when the platform gives none.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Application.persistentDataPath;
                if (string.IsNullOrEmpty(path))
                {
                    return null;
                }

                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The full path of a save file that already exists in the persistent folder, or null when
        /// there is none (the caller then builds the path itself).
        /// </summary>
        public static string GetPersistentFile(string fileName)
        {
            var folder = persistentDataPath;
            if (string.IsNullOrEmpty(folder))
            {
                return null;
            }

            var path = Path.Combine(folder, fileName);
            return File.Exists(path) ? path : null;
        }
    }
}
