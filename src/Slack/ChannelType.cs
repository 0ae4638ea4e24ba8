/*
 * Three channel kinds as plain enum values, numbered zero to two in declaration order.
 */
namespace Slack
{
    public enum ChannelType
    {
        PublicChannel,
        PrivateChannel,
        InstantMessage
    }
}
