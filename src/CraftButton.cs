/*
 * UI references for one craft button: its image, name, button, resource icons and resource texts.
 */
using UnityEngine;
using UnityEngine.UI;
using game;

public class CraftButton : MonoBehaviour
{
    public Image CraftImage;
    public Text CraftName;
    public Button Self;
    public bool isCooldown;
    public Image[] ResImages;
    public Text[] ResTexts;
}
