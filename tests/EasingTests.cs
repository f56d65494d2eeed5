using Xunit;

public class EasingTests
{
    [Fact]
    public void EasesRunFromStartToEndAndOutFast()
    {
        Assert.Equal(2f, Easing.EaseOutExpo(2, 6, 0));
        Assert.Equal(6f, Easing.EaseOutExpo(2, 6, 1));
        Assert.Equal(2f, Easing.EaseOutCubic(2, 6, 0));
        Assert.Equal(6f, Easing.EaseOutCubic(2, 6, 1));
        // Both cover more than half the way in the first half.
        Assert.True(Easing.EaseOutExpo(2, 6, 0.5f) > 4);
        Assert.True(Easing.EaseOutCubic(2, 6, 0.5f) > 4);
    }
}
