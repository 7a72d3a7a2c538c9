using UnityEngine;
using Xunit;

public class StartTests : Play {
    [Fact]
    public void StartOpensTheLevelChooser() {
        Load("StartSurface");
        Do("click b_StartGame", "wait 0.1");
        Assert.Equal("ChooseLevel", Application.loadedLevelName);
    }
}
