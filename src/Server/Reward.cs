using Parse;

namespace Server
{
    [ParseClassName("Reward")]
    public class Reward : ParseObject
    {
        public string type
        {
            get { return Get<string>("type"); }
            set { this["type"] = value; }
        }

        public int money
        {
            get { return Get<int>("money"); }
            set { this["money"] = value; }
        }
    }
}
