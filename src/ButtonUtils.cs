/// <summary>
/// Parameterless callback type with no return value, for button events.
/// </summary>
public delegate void ButtonDelegate();
