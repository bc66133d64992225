/*
 * Holds one skill button's weapon settings and remaining count, and refreshes its count label or
 * swaps in spriteOut.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSkill : MonoBehaviour
{
    public Sprite spriteOut;

    public int indexWeapon;

    public int numberSkill;

    public string weaponNameAnimation;

    [HideInInspector]
    public int numberScore = 1000;

    public void SetTextNumberSkill()
    {
        // Writes to the first Text found on this object or its children.
        transform.GetComponentInChildren<Text>().text = numberSkill.ToString();
    }

    public void SetSpriteOut()
    {
        GetComponent<Image>().sprite = spriteOut;
    }
}
