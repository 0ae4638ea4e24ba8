using System;
using System.IO;
using System.Xml.Serialization;

namespace OutputUtils
{
    /// <summary>
    /// Keeps the preferences in an XML file.
    /// </summary>
    public sealed class PreferencesManager<T> : IPreferencesManager<T> where T : class, new()
    {
        private readonly string _path;
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(T));

        /// <summary>
        /// Loads the file when it is there; otherwise starts from new preferences.
        /// </summary>
        public PreferencesManager(string path)
        {
            _path = path;

            if (!File.Exists(path))
            {
                Preferences = new T();
                return;
            }

            using FileStream stream = File.OpenRead(path);
            Preferences = (T)_serializer.Deserialize(stream);
        }

        public T Preferences { get; private set; }

        public bool Write()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                using FileStream stream = File.Create(_path);
                _serializer.Serialize(stream, Preferences);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts again from new preferences and saves them, so the old choices are gone from the
        /// file too.
        /// </summary>
        public void ResetPreferences()
        {
            Preferences = new T();
            Write();
        }
    }
}
