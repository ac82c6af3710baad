using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LogoLoadsTheMenuOnceItsAnimationHasPlayed()
    {
        Game.Boot();
        PlayerPrefs.SetInt("Tutorials", 1);
        Engine.LoadFirstScene();
        Engine.Run(2.9f);
        Assert.Equal("Logo", Engine.ActiveScene);
        Engine.Run(0.2f);
        Assert.Equal("MenuMoo", Engine.ActiveScene);
        Play.NoErrors();
    }
}
