// Stand-in for the game itself: it logs that it started and refreshes its platform through the loader.
using System.Collections;

public class BaseMain : IGamePlugin
{
    public void Start()
    {
        Log.LogGameState("GameBase started");
        Task.RunSubTask(UpdatePlatform());
    }

    IEnumerator UpdatePlatform()
    {
        GameLoaderControl loader = MM.game_loader;
        yield return Task.Call(loader.UpdatePlatform());
        Log.LogGameState(loader.UpdatePlatformError ?? "platform updated: " + loader.model.platform.name);
    }
}
