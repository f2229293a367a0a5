/*
 * Locks the level buttons that the player lacks stars for. A level needs (first level of its
 * chapter − 1) × starsPerLevel stars, and checkChapters goes through lvl1, lvl2 and on until a
 * name is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chapters : MonoBehaviour
{
    // First level of each chapter; a chapter opens with starsPerLevel stars for every level before it.
    public int[] chapterFirstLevel = { 1, 6, 11, 17, 21, 29, 37, 42, 45, 51, 57, 64, 81 };
    public int starsPerLevel = 2;

    int starsRequired(int level)
    {
        int firstLevel = 1;
        foreach (int chapterLevel in chapterFirstLevel)
        {
            if (chapterLevel <= level)
            {
                firstLevel = chapterLevel;
            }
        }
        // Level 8: the last first level not above 8 is 6, so it needs (6 − 1) × 2 = 10 stars, and
        // levels 1 to 5 need 0. This relies on the array being in ascending order.
        return (firstLevel - 1) * starsPerLevel;
    }

    public bool checkFromPlayer(int level, int stars)
    {
        return stars >= starsRequired(level);
    }

    public void checkChapters(int stars)
    {
        for (int i = 1; GameObject.Find("lvl" + i) != null; i++)
        {
            if (checkFromPlayer(i, stars) == false)
            {
                GameObject.Find("lvl" + i).GetComponent<Button>().interactable = false;
            }
        }
    }
}
