/// <summary>
/// Holds the single shared GameLoaderControl that AppLoader.Start starts.
/// </summary>
public static class MM
{
    public static GameLoaderControl game_loader = new GameLoaderControl();
}
