/*
 * Holds the GameMode a toggle stands for, which ModeUI reads.
 */
using UnityEngine;

public class ToggleMode : MonoBehaviour
{
    [SerializeField]
    private GameMode gameMode;

    public GameMode GetGameMode()
    {
        return gameMode;
    }
}
