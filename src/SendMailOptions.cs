/*
 * Lists the ways an outgoing mail can be sent.
 */
namespace SecureMail
{
    internal enum SendMailOptions
    {
        Unknown = 0,
        SendAsNormal = 1,
        SendAttachmentsSecurely = 2,
        SendAllSecurely = 3
    }
}
