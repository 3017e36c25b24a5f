using Parse;

namespace Server
{
    [ParseClassName("Player")]
    public class Player : ParseObject
    {
        public string linkId
        {
            get
            {
                string v;
                TryGetValue("linkId", out v);
                return v;
            }
            set { this["linkId"] = value; }
        }

        public string facebookId
        {
            get
            {
                string v;
                TryGetValue("facebookId", out v);
                return v;
            }
            set { this["facebookId"] = value; }
        }

        public string picture
        {
            get
            {
                string v;
                TryGetValue("picture", out v);
                return v;
            }
        }
    }
}
