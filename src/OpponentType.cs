/*
 * Player is 0 and Target is 1, by implicit numbering.
 */
using Marlboro;

public enum OpponentType
{
	Player,
	Target
}
