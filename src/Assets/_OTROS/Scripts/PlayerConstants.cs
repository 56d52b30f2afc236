//The number of each player (its index in GameManager's arrays is the number minus one)
public static class PlayerConstants
{
    public const int PLAYER_1 = 1;
    public const int PLAYER_2 = 2;
}
