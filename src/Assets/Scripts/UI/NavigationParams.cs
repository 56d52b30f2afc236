/*
 * Serializable pair of game states naming a navigation's source and destination.
 */
using System;

[Serializable]
public struct NavigationParams
{
	public GameManager.GameStates From;

	public GameManager.GameStates To;
}
