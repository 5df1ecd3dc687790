using Example;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void J2_Play_hides_itself_and_loads_the_run_a_second_later()
    {
        Load(Scenes.Menu);
        Click("Play");
        Assert.False(Shown("Play"));
        Run(0.5f);
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
        Run(0.6f);
        Assert.Equal(5, Application.loadedLevel);
    }
}
