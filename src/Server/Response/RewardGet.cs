using System.Collections.Generic;

namespace Server.Response
{
    public class RewardGet
    {
        public List<Reward> rewards;
    }
}
