/// <summary>
/// Selects either menu music or in-level music.
/// </summary>
public enum MusicMode {
	Menu, //music for menu
	Game //music for "in a level"
};
