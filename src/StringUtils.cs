/*
 * Start replaces each listed Text's content with its GameObject's name. getNumberDot formats with
 * digit grouping, so 1234567 gives 1,234,567 where commas are the separator, and 0 gives 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class StringUtils : MonoBehaviour
{

    public Text[] tranlateText;

    // Use this for initialization
    void Start()
    {
        foreach (Text text in tranlateText)
        {
            text.text = text.name;
        }
    }

    public static string getNumberDot(double number)
    {
        return string.Format("{0:#,###0}", number);
    }

}
