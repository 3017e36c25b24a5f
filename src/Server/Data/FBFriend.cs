using System.Collections.Generic;

namespace Server.Data
{
    public class FBFriend
    {
        public string id;
        public string name;
        public string picture;

        public FBFriend(object graphItem)
        {
            var item = (IDictionary<string, object>)graphItem;
            object value;
            id = item["id"].ToString();
            name = item["name"] as string;
            picture = item.TryGetValue("picture", out value) ? value as string : null;
        }
    }
}
