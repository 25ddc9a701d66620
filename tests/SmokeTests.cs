using Xunit;

public class SmokeTests
{
    [Fact]
    public void Title_scene_starts_its_music()
    {
        using (GameRun run = new GameRun())
        {
            run.Do("wait 1");
            Assert.Contains("scene titleScreen", run.lines);
            Assert.Contains("sound titleMusic", run.lines);
        }
    }
}
