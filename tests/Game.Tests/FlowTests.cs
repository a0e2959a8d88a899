using Common.Managers;
using Gameplay;
using Gameplay.States;
using Xunit;

namespace Game.Tests
{
    public class FlowTests : GameDriver
    {
        [Fact]
        public void StartReachesTitleThenLevelMapWithFinishedAvailableAndBlockedLevels()
        {
            Run(0.5f);
            Assert.IsType<TitleState>(current);
            FinishLevels(1);
            Click("playButton");
            Assert.IsType<ChooseLevelState>(current);
            Assert.NotNull(FindButton("1"));
            Assert.NotNull(FindButton("2"));
            Assert.Null(FindButton("3"));
            Assert.Equal(LevelsManager.LevelState.BLOCKED, Manager.Get<LevelsManager>().GetStateFor(Manager.Get<LevelsManager>().GetConfigWithNo(3)));
            AssertNoErrors();
        }
    }
}
