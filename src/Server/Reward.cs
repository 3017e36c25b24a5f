/*
 * Read-only view of a Parse "Reward" row: its type text and money amount.
 */
using Parse;

namespace Server
{
    [ParseClassName("Reward")]
    public class Reward : ParseObject
    {
        public string type
        {
            get { return Get<string>("type"); }
        }

        public int money
        {
            get { return Get<int>("money"); }
        }
    }
}
