/*
 * Carries the Mail rows a mail request returned.
 */
using System.Collections.Generic;

namespace Server.Response
{
    public class MailGet
    {
        public List<Mail> mails;

        public MailGet(List<Mail> mails)
        {
            this.mails = mails;
        }
    }
}
