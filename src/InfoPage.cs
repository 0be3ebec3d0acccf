/*
 * Detail card that fills a name, description and preview image from enemy data, from a power-up's
 * entry in PlayerData (using its first level's description), or with an unknown placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPage : UIScreen
{
    public Text nameText;
    public Text descText;
    public Image preview;
    public void SetPage(EnemyData enemy, Sprite tankSprite) 
    {
        nameText.text = enemy.Name;
        descText.text = enemy.Description;
        preview.sprite = tankSprite;
    }

    public void SetPage(PowerUpData.PowerUpType powerup, Sprite sprite) 
    {
        nameText.text = PlayerData.powerUpsData[powerup].name;
        descText.text = PlayerData.powerUpsData[powerup].levelData[0].Description;
        preview.sprite = sprite;
    }

    public void SetUnknown(Sprite unknownSprite) 
    {
        nameText.text = "[ UNKNOWN ]";
        descText.text = "[ UNKNOWN ]";
        preview.sprite = unknownSprite;
    }
}
