/// <summary>
/// Movement directions and block types shared across the game.
/// </summary>
public enum Directions
{
	Left,
	Right,
	Down,
	Up
}

public enum Types
{
	unmovable,
	red,
	green,
	blue,
	pourpre,
	none
}
