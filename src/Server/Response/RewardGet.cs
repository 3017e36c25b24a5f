/*
 * Carries the Reward rows a reward request returned.
 */
using System.Collections.Generic;

namespace Server.Response
{
    public class RewardGet
    {
        public List<Reward> rewards;

        public RewardGet(List<Reward> rewards)
        {
            this.rewards = rewards;
        }
    }
}
