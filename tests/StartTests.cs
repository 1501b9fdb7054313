/*
 * Starting a Game opens the main menu with its managers and buttons, and the quit command stops
 * the host.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuAndItsUi()
    {
        using var game = new Game();
        string shown = game.Run("show");
        Assert.Contains("scene MainMenu", shown);
        Assert.Contains("Managers at (0.00, 0.00)", shown);
        Assert.Contains("ui MainMenuUI ButtonPlay ButtonSettingsOpen ButtonQuit\n", shown);
        game.Run("quit");
        Assert.False(game.Host.Running);
    }
}
