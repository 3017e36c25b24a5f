/*
 * Read-only view of a Parse "Notice" row: creationTime is createdAt in ticks, a long that can be
 * stored and compared, and title and contents come from per-field maps keyed by language code.
 */
using System;
using System.Collections.Generic;
using Parse;

namespace Server
{
    [ParseClassName("Notice")]
    public class Notice : ParseObject
    {
        public long creationTime
        {
            get { return Get<DateTime>("createdAt").Ticks; }
        }

        public string getTitle(string languageCode)
        {
            return getText("title", languageCode);
        }

        public string getContents(string languageCode)
        {
            return getText("contents", languageCode);
        }

        // Texts are kept by language code; a language without its own text gives null.
        string getText(string key, string languageCode)
        {
            IDictionary<string, object> texts;
            object text;
            // A missing field, a missing code and a non-string value all end as null.
            return TryGetValue(key, out texts) && texts.TryGetValue(languageCode, out text) ? text as string : null;
        }
    }
}
