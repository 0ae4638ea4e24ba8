using System;

namespace OutputCommon
{
    /// <summary>
    /// Interface representing the window operation services.
    /// </summary>
    public interface IRequestWindowOperation
    {
        /// <summary>
        /// Both events use plain Action delegates, so handlers receive no sender.
        /// </summary>
        event Action RequestForeground;
        event Action<bool> RequestClose;
    }
}
