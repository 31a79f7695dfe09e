/// <summary>
/// Screen state; GameManager runs spawning and shooting only while InGame.
/// </summary>
public enum GameStateEnum
{
    MainMenu,
    InGame,
    GameOver
}
