/*
 * A Parse "Friend" row linking an owner Player to a friendee Player; only friendee is readable
 * here.
 */
using Parse;

namespace Server
{
    [ParseClassName("Friend")]
    public class Friend : ParseObject
    {
        public Friend()
        {
        }

        public Friend(Player owner, Player friendee)
        {
            this["owner"] = owner;
            this["friendee"] = friendee;
        }

        public Player friendee
        {
            get { return Get<Player>("friendee"); }
        }
    }
}
