/*
 * Fills one row of an upgrade list with the description text, an active or inactive sprite, and a
 * one-based level number.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Строка в окне Upgrade Info
/// </summary>
public class UpgradeInfoLine : MonoBehaviour
{
    [SerializeField] private Text selfText;
    [SerializeField] private Image selfImage;
    [SerializeField] private Sprite activeSprite;
    [SerializeField] private Sprite inactiveSprite;
    [SerializeField] private Text levelText;
    
    public void Generate(int level, string description, bool isActive)
    {
        selfText.text = description;
        selfImage.sprite = isActive ? activeSprite : inactiveSprite;
        // The level arrives zero-based, so level 2 is shown as 3.
        levelText.text = (level + 1).ToString();
    }
}
