using System;

namespace OutputCommon.ValidationRules
{
    /// <summary>
    /// args to be passed to validate text value
    /// </summary>
    public class TextValidationArgs : EventArgs
    {
        /// <summary>
        /// This is a plain flag that whoever raises the event sets. It defaults to false.
        /// </summary>
        public bool IsValid { get; set; }
    }
}
