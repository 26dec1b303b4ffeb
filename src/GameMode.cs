/// <summary>
/// Enumerations for item kinds, game modes and two player slots.
/// </summary>
public enum ItemType
{
    ItemA,
    ItemB
}

public enum GameMode
{
    Single,
    Friend
}

public enum PlayerType
{
    PlayerA = 0,
    PlayerB = 1
}
