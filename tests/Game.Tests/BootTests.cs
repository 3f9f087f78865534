using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void FirstLaunchShowsTheSplashWithNewGameAndRestore()
	{
		string screen = Run("frames 300", "screen");
		Assert.Equal("State_Splash", Scene);
		Assert.Contains("newGame", screen);
		Assert.Contains("loginGoogleAccount", screen);
	}
}
