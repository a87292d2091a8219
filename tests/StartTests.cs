using Xunit;

public class StartTests
{
    [Fact]
    public void J3_start_reaches_level0_and_shows_the_hud()
    {
        Play.Start();
        var screen = Play.Screen();
        Assert.Equal("level0", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("Hud/Vitality:", screen);
        Assert.Empty(Play.Errors);
    }
}
