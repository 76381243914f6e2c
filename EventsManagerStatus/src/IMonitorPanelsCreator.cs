/*
 * Declares one call that sends a named request with arguments from a sender to a recipient.
 */
namespace EventsManagerStatus
{
    public interface IMonitorPanelsCreator
    {
        object SendRequest(string senderId, string recipientId, string method, params object[] list);
    }
}
