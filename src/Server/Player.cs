/*
 * A Parse "Player" row with writable linkId and facebookId and a read-only picture; every getter
 * reads through getString, so an absent field comes back null.
 */
using Parse;

namespace Server
{
    [ParseClassName("Player")]
    public class Player : ParseObject
    {
        public string linkId
        {
            get { return getString("linkId"); }
            set { this["linkId"] = value; }
        }

        public string facebookId
        {
            get { return getString("facebookId"); }
            set { this["facebookId"] = value; }
        }

        public string picture
        {
            get { return getString("picture"); }
        }

        // A key the row does not hold gives null.
        string getString(string key)
        {
            string v;
            TryGetValue(key, out v);
            return v;
        }
    }
}
