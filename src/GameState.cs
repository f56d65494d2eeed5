using UnityEngine;

/// <summary>
/// What the title and character select screens choose; static, so it outlives the scene loads.
/// </summary>
public static class GameState {

    public enum GameMode
    {
        SinglePlayer,
        Multiplayer
    }

    public static GameMode gameMode;
    public static Sprite leftSprite;
    public static Sprite rightSprite;

    public static void SetGameMode(GameMode mode)
    {
        gameMode = mode;
    }

    public static void SetLeftSprite(Sprite sprite)
    {
        leftSprite = sprite;
    }

    public static void SetRightSprite(Sprite sprite)
    {
        rightSprite = sprite;
    }

    public static void GoToCharacterSelect()
    {
        Application.LoadLevel("character_select");
    }

    public static void BeginFight()
    {
        Application.LoadLevel("level");
    }
}
