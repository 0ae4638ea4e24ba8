/*
 * Two destination kinds. Channel is zero and therefore the default value.
 */
namespace Slack
{
    public enum SlackDestinationType
    {
        Channel,
        DirectMessage
    }
}
