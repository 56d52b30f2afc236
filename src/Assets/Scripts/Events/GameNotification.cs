/// <summary>
/// Parameterless notification callback, with no sender and no return value.
/// </summary>
public delegate void GameNotification();
