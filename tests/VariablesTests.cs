using UnityEngine;
using Xunit;

/// <summary>The spawn and reach geometry of Variables, which the spawner and the panel rest on.</summary>
public class VariablesTests
{
    [Fact]
    public void SpawnPositionBetweenAxesLiesOnTheirEllipseAndOnTheRay()
    {
        Variables.PatientCapability[0] = 6; Variables.PatientCapability[90] = 4;
        Variables.PatientEffort[0] = 0.5f; Variables.PatientEffort[90] = 1;

        Vector2 position = Variables.GetSpawnPos(45);

        float a = 0.5f * 6 / 8, b = 1f * 4 / 8;
        Assert.Equal(1, position.x * position.x / (a * a) + position.y * position.y / (b * b), 3);
        Assert.Equal(position.x, position.y, 4);
        Assert.True(position.x > 0);
    }
}
