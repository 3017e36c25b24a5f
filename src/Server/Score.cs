using Parse;

namespace Server
{
    // Fields "player", "stage", "scoreMax".
    [ParseClassName("Score")]
    public class Score : ParseObject
    {
    }
}
