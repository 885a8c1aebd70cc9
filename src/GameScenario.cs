
/// <summary>
/// Keeps one shared GameScenario, built on the first GetGameScenario call, which runs InitGame and
/// stores that first controller. Later calls return the same instance and ignore their argument.
/// GetNextLevel adds a new BaseFishMap component to the stored controller's GameObject on every
/// call.
/// </summary>
public class GameScenario
{
    protected int gameLevel;
    protected GameLayerController gameController;
    protected static GameScenario scenario = null;

    protected GameScenario()
    {
    }

    protected void InitGame()
    {
    }

    public static GameScenario GetGameScenario(GameLayerController controller)
    {
        if (scenario == null)
        {
            scenario = new GameScenario();
            scenario.InitGame();
            scenario.SetGameLayerController(controller);
        }
        return scenario;
    }

    public GameLayerController GetGameLayerController()
    {
        return gameController;
    }

    public void SetGameLayerController(GameLayerController controller)
    {
        gameController = controller;
    }

    public BaseFishMap GetNextLevel()
    {
        BaseFishMap fishMap = gameController.gameObject.AddComponent<BaseFishMap>();
        return fishMap;
    }
}
