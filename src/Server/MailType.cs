/*
 * Mail kinds; Mail.type parses stored text against these names.
 */
namespace Server
{
    public enum MailType { HeartRequest, HeartSend }
}
