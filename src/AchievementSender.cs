/*
 * Counts how many times each achievement type is reported, with the constructor creating the
 * dictionary through Initialize.
 */
using System.Collections.Generic;

public class AchievementSender
{


    public Dictionary<EnumClass.AchievementType, int> container;



    public AchievementSender()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (container != null)
        {
            container.Clear();
        }

        // Calling Initialize again resets every count to empty.
        container = new Dictionary<EnumClass.AchievementType, int>();
        

    }

    
    public void AddChievementCount(EnumClass.AchievementType type)
    {
        // The first report of a type stores 1, and each later report adds one, so three calls for
        // a type leave 3.
        if (container.ContainsKey(type) == false)
        {
            container.Add(type, 1);
        }
        else
        {
            container[type] += 1;
        }
    }



}
