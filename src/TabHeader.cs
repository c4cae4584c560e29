/*
 * Switches a tab between its active and inactive objects and recolours its label with GameConfig
 * colours. Start applies the active value set beforehand.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabHeader : MonoBehaviour
{
    public bool active;
    public GameObject objActive;
    public GameObject objInActive;
    public Text text;

    void Start()
    {
        setActive(active);
    }

    public void setActive(bool isActive)
    {
        active = isActive;
        objActive.SetActive(active);
        objInActive.SetActive(!active);

        if (text != null)
        {
            text.color = active ? GameConfig.mainColor : GameConfig.disableColor;
        }
    }
}
