/*
 * Declares one parameterless Initialize method that implementing types expose for setup.
 */
namespace OutputCommon.UI
{
    public interface ISupportsInitialize
    {
        void Initialize();
    }
}
