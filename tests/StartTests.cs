/*
 * Checks that starting the world leaves exactly one Manager object, carrying every manager
 * component, and one UI object with PopupManager and UIManager, each registered as its Singleton
 * instance. A second Detector, given one frame, must not add another Manager or UI object.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void DetectorBuildsTheManagersAndTheUiOnce()
    {
        World.Start();

        // Assert.Single fails on zero or several objects, so each tagged object must exist exactly
        // once.
        GameObject manager = Assert.Single(GameObject.FindGameObjectsWithTag("Manager"));
        GameObject ui = Assert.Single(GameObject.FindGameObjectsWithTag("UI"));
        Assert.Same(manager.GetComponent<GameManager>(), Singleton<GameManager>.instance);
        Assert.NotNull(manager.GetComponent<DataManager>());
        Assert.NotNull(manager.GetComponent<AchievementManger>());
        Assert.NotNull(manager.GetComponent<CutSceneManager>());
        Assert.NotNull(manager.GetComponent<AdManager>());
        Assert.NotNull(manager.GetComponent<FontManager>());
        Assert.NotNull(manager.GetComponent<ServerManager>());
        Assert.NotNull(manager.GetComponent<SoundManager>());
        Assert.NotNull(manager.GetComponent<ModeManager>());
        Assert.NotNull(manager.GetComponent<GooglePlayGameServiceManager>());
        Assert.NotNull(manager.GetComponent<FireBaseManager>());
        Assert.Same(ui.GetComponent<PopupManager>(), Singleton<PopupManager>.instance);
        Assert.NotNull(ui.GetComponent<UIManager>());

        // The second Detector runs for one frame; it must find the existing objects and build
        // nothing new.
        new GameObject("Detector").AddComponent<Detector>();
        EngineHost.Frame();

        Assert.Single(GameObject.FindGameObjectsWithTag("Manager"));
        Assert.Single(GameObject.FindGameObjectsWithTag("UI"));
    }
}
