/*
 * Stores both chosen character sprites and then starts the fight. In single-player the right side
 * gets a random person sprite from the right picker's mappings instead of that picker's own
 * choice.
 */
using UnityEngine;

public class StartGameButton : MonoBehaviour {
    public SpritePicker leftPicker;
    public SpritePicker rightPicker;

    public void Click()
    {
        GameState.SetLeftSprite(leftPicker.GetCurrentSprite());
        if(GameState.gameMode == GameState.GameMode.SinglePlayer)
        {
            // Range's int form excludes its upper bound, so this picks from every mapping.
            int index = Random.Range(0, rightPicker.spriteMappings.Length);
            Sprite otherSprite = rightPicker.spriteMappings[index].personSprite;
            GameState.SetRightSprite(otherSprite);
        } else {
            GameState.SetRightSprite(rightPicker.GetCurrentSprite());
        }
        GameState.BeginFight();
    }
}
