/*
 * One leaderboard row: Set writes rank, name and score and marks the local player's row in red
 * with rich-text tags. It also turns an optional avatar texture into a sprite that the row owns
 * and destroys with itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsElement : MonoBehaviour
{
    public Image picture;
    public Text rank;
    public Text playerName;
    public Text score;

    private Sprite createdSprite;

    public void Set(int index, string name, int score, Texture2D texture = null, bool isPlayer = false) {
        if (texture != null)
        {
            // The sprite covers the whole texture with its pivot at the centre.
            createdSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            picture.sprite = createdSprite;
            Debug.Log("Loaded Texture: " + texture.width + "x" + texture.height);
        }

        if (isPlayer)
        {
            playerName.text = "<color=red>" + name + "</color>";
            this.score.text = "<color=red>" + score.ToString() + "</color>";
            rank.text = "<color=red>" + index + ".</color>";
        }
        else
        {
            playerName.text = name;
            this.score.text = score.ToString();
            rank.text = index + ".";
        }
    }

    private void OnDestroy()
    {
        if (createdSprite != null)
        {
            Destroy(createdSprite);
        }
    }
}
