/*
 * Carries the Notice rows a notice request returned.
 */
using System.Collections.Generic;

namespace Server.Response
{
    public class NoticeGet
    {
        public List<Notice> notices;

        public NoticeGet(List<Notice> notices)
        {
            this.notices = notices;
        }
    }
}
