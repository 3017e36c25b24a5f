/*
 * Holds stage scores in a list that starts empty.
 */
using System.Collections.Generic;

namespace Server.Response
{
    public class StageInfo
    {
        public List<Score> scores = new List<Score>();
    }
}
