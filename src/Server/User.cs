/*
 * The Parse user row and its linked Player, which is null when none is set.
 */
using Parse;

namespace Server
{
    [ParseClassName("_User")]
    public class User : ParseUser
    {
        public Player player
        {
            get
            {
                Player v;
                TryGetValue("player", out v);
                return v;
            }
        }
    }
}
