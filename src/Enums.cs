/*
 * Declares hook kinds and game states; any state but PLAYING clears spawned objects.
 */
using UnityEngine;

public enum HookType
{
	REGULAR,
	COMBO,
    ITEM,
    PULLY
}


public enum GameState {
    MAIN_MENU,
    PLAYING,
    PLAYER_DIED,
    GAME_OVER,
    NONE,
}
