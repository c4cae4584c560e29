/*
 * Maps a tile's note count to one of fourteen colours in boxColors, through a shared instance that
 * is set in Start.
 */
using UnityEngine;

public class GameColors : MonoBehaviour
{
    public static GameColors ins;

    public Color[] boxColors;

    void Start()
    {
        ins = this;
    }

    /// <summary>
    /// Counts 1 to 5 get entries 0 to 4. The bands 6-9, 10-14, 15-19, 20-29, 30-39, 40-49, 50-69
    /// and 70-99 get entries 5 to 12, and a count of 100 or more gets entry 13. A count of 25 gives
    /// entry 8, and a count of 0 or below falls to entry 5.
    /// </summary>
    public Color getBoxColor(int number)
    {
        if (number == 1)
            return boxColors[0];
        else if (number == 2)
            return boxColors[1];
        else if (number == 3)
            return boxColors[2];
        else if (number == 4)
            return boxColors[3];
        else if (number == 5)
            return boxColors[4];
        //5+
        else if (number < 10)
            return boxColors[5];
        else if (number < 15)
            return boxColors[6];
        else if (number < 20)
            return boxColors[7];
        else if (number < 30)
            return boxColors[8];
        else if (number < 40)
            return boxColors[9];
        else if (number < 50)
            return boxColors[10];
        else if (number < 70)
            return boxColors[11];
        else if (number < 100)
            return boxColors[12];
        //100+
        else
            return boxColors[13];
    }
}
