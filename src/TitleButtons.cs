/*
 * Sets single-player or multiplayer mode and then opens character select; each handler sets the
 * mode first.
 */
using UnityEngine;

public class TitleButtons : MonoBehaviour {

    public void ClickSolo()
    {
        GameState.SetGameMode(GameState.GameMode.SinglePlayer);
        GameState.GoToCharacterSelect();
    }

    public void ClickMultiplayer()
    {
        GameState.SetGameMode(GameState.GameMode.Multiplayer);
        GameState.GoToCharacterSelect();
    }
}
