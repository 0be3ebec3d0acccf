/// <summary>
/// Handler type that takes a Level. The Level enum ends in COUNT, which equals three, the number of
/// levels listed before it.
/// </summary>
public delegate void LevelEventHandler(Level level);

public enum Level{
	Industrial,
	Swamp,
	Tundra,
	COUNT
}
