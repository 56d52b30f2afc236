/*
 * Turns a difficulty level into two settings for play, a maximum speed and an AI decision mode,
 * set when the struct is built.
 */
using UnityEngine;

/// <summary>
/// Game difficulty.
/// </summary>
public struct GameDifficulty {
    /// <summary>
    /// Speeds rise with difficulty, from 1.5 for VeryEasy to 12 for VeryHard.
    /// </summary>
    private const float MAX_SPEED_VERY_EASY = 1.5f;
    private const float MAX_SPEED_EASY = 3f;
    private const float MAX_SPEED_NORMAL = 6f;
    private const float MAX_SPEED_HARD = 9f;
    private const float MAX_SPEED_VERY_HARD = 12f;

	public AIDecisions AIDecisionsType;

	public float MaxSpeed;

	public GameDifficulty(GameDifficultyType difficulty) {
		// Every branch sets both fields, as a struct constructor must assign all of them before it
		// returns.
		switch (difficulty) {
			case GameDifficultyType.VeryEasy :
				MaxSpeed = MAX_SPEED_VERY_EASY;
				AIDecisionsType = AIDecisions.Worst;
				break;
			case GameDifficultyType.Easy:
				MaxSpeed = MAX_SPEED_EASY;
				AIDecisionsType = AIDecisions.Worst;
				break;
			case GameDifficultyType.Normal:
				MaxSpeed = MAX_SPEED_NORMAL;
				AIDecisionsType = AIDecisions.Random;
				break;
			case GameDifficultyType.Hard:
				MaxSpeed = MAX_SPEED_HARD;
				AIDecisionsType = AIDecisions.Best;
				break;
			case GameDifficultyType.VeryHard:
				MaxSpeed = MAX_SPEED_VERY_HARD;
				AIDecisionsType = AIDecisions.Best;
				break;
			// Any value not listed above gets the Normal settings, speed 6 and Random decisions.
			default:
				MaxSpeed = MAX_SPEED_NORMAL;
				AIDecisionsType = AIDecisions.Random;
				break;
		}
	}
}
