using System.Collections.Generic;

namespace Server.Response
{
    public class MailGet
    {
        public List<Mail> mails;
    }
}
