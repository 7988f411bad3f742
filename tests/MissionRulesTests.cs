using Xunit;

public class MissionRulesTests
{
    [Fact]
    public void StatisticKeyJoinsTypeAndSubKey()
    {
        Assert.Equal("KILL_HUMAN", TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN));
        Assert.Equal("KILL_HUMAN_TYPE_Police", TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.KILL_HUMAN_TYPE, "Police"));
    }

    [Theory]
    [InlineData(TG_MissionData.ActivationType.MORE_EQUAL, "10", true)]
    [InlineData(TG_MissionData.ActivationType.MORE_EQUAL, "9", false)]
    [InlineData(TG_MissionData.ActivationType.LESS, "10", false)]
    [InlineData(TG_MissionData.ActivationType.EQUAL, "10", true)]
    public void MissionActivatesWhenProgressMeetsTarget(TG_MissionData.ActivationType type, string progress, bool expected)
    {
        TG_MissionData mission = new TG_MissionData(TG_GameStatisticType.KILL_HUMAN, "", true, "10", type);
        Assert.Equal(expected, mission.CheckActivation(progress));
        Assert.Equal("KILL_HUMAN", mission.MissionKey);
    }
}
