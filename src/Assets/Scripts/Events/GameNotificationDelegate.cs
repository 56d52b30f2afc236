/// <summary>
/// Notification callback that passes the raising object as an untyped sender.
/// </summary>
public delegate void GameNotificationDelegate(object sender);
