using UnityEngine;

public class Config : MonoBehaviour
{
    // The rate prompt shows after winning level_one or level_two with fewer than tries restarts, at most rating times.
    public int tries = 3;
    /// <summary>
    /// Counted across wins, so a third win at level_one shows nothing.
    /// </summary>
    public int rating = 2;
    public int level_one = 3;
    public int level_two = 6;
}
