using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void RaceIsWon()
    {
        StartRace();
        Do("hold UpArrow", "wait 5", "release UpArrow");
        Assert.Contains("EndTitle: You win!", Screen());
    }
}
