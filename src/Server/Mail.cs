/*
 * Read-only view of a Parse "Mail" row; type parses its stored text, which must exactly name a
 * MailType member.
 */
using System;
using Parse;

namespace Server
{
    [ParseClassName("Mail")]
    public class Mail : ParseObject
    {
        public Player sender
        {
            get { return Get<Player>("sender"); }
        }

        public MailType type
        {
            get { return (MailType)Enum.Parse(typeof(MailType), Get<string>("type")); }
        }
    }
}
