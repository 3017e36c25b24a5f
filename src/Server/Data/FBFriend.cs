/*
 * Keeps only the "id" of a graph item, which must be a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace Server.Data
{
    public class FBFriend
    {
        public string id;

        public FBFriend(object graphItem)
        {
            id = ((IDictionary<string, object>)graphItem)["id"].ToString();
        }
    }
}
