/*
 * Shared enums for bunnies, menus, game and camera states, power-ups, blocks, bombs and AI, plus a
 * serializable pair of 2D min and max points.
 */
using UnityEngine;
using System;

/// <summary>
/// The integer values are array indexes into ResourceController.bunnyTextures, so reordering them
/// changes which texture each type gets.
/// </summary>
public enum BunnyType { Blue, Pink, Yellow, Green, Grey, Army }

public enum BunnyMode { Local, NPC }

public enum BunnyLocalPlayerMoveStyle { FreeStyle, Fixed }

public enum MainMenuState { MainMenu, PlayerSelectMenu, HowToPlayMenu, AboutMenu, LevelSelectMenu, LevelLoadingMenu }

public enum GameState { LoadingMap, StartNewGame, PrePlay, Playing, Paused, PostPlay, GameOver }

/// <summary>
/// FollowCamera starts in PostPlay.
/// </summary>
public enum FollowCameraState { PrePlay, Play, PostPlay, Pause }

public enum NavPadState { Idle, Left, Right, Up, Down }

public enum PowerUpType { None, SwitchPositions, Eggxploder, IncrementBombs, DeincrementBombs, SpeedUp, SlowDown, Jump, Ghost, ExplosiveSpeech, EggsPloder }

public enum BlockType { Fixed, Destructible }

public enum EasterEggBombType { Standard, Extended }

public enum AIState { Idle, Move }

public enum AIImplementation { Simple }

public enum OpponentScanMode { RayCast, Sweep }

public enum LevelMode { LastBunnyStanding }

[Serializable]
public class Boundary {
	public Vector2 min;
	public Vector2 max;
}
