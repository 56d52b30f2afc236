/// <summary>
/// Callback signature receiving the obstacle object that raised the notification.
/// </summary>
public delegate void ObstacleNotification(BaseObstacleObject sender);
