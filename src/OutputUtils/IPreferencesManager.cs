namespace OutputUtils
{
    /// <summary>
    /// Interface for objects used to manage preferences.
    /// </summary>
    /// <typeparam name="T">The preferences that is managed.</typeparam>
    public interface IPreferencesManager<out T> where T : class, new()
    {
        /// <summary>
        /// The preferences currently managed.
        /// </summary>
        T Preferences { get; }

        /// <summary>
        /// Writes out the currently managed preferences.
        /// </summary>
        /// <returns>True if successfully written, false otherwise.</returns>
        bool Write();

        /// <summary>
        /// Clears transient preference values.
        /// </summary>
        void ResetPreferences();
    }
}
