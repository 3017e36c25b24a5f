using System;
using System.Collections.Generic;

namespace Server
{
    // How many of one purchasable item the server has counted for the player.
    public class CashItem
    {
        public string dataId;
        public int count;

        public CashItem(IDictionary<string, object> item)
        {
            dataId = item["dataId"].ToString();
            count = Convert.ToInt32(item["count"]);
        }
    }
}
