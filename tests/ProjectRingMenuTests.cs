using ProjectRingMenu;
using ProjectRingMenu.Localize;
using Xunit;

namespace RingMenu.Tests
{
    public class ProjectRingMenuTests
    {
        /// <summary>
        /// xvfb-run's screen is 1280 x 1024, which is not above 1280 x 1024, so Auto picks Medium.
        /// </summary>
        [Fact]
        public void AutoSizeOfTheTestDisplayIsMedium()
        {
            Assert.Equal(SizeType.Medium, GetSizeSetHelper.GetAutoSizeType());
            SizeSet auto = GetSizeSetHelper.GetSizeSet(SizeType.Auto);
            Assert.Equal(112, auto.DefaultRadius);
            Assert.Equal(32, auto.IconWidth);
            Assert.Equal(11, GetSizeSetHelper.lineStringMax(SizeType.Auto));
        }

        [Fact]
        public void EachSizeGivesItsOwnSet()
        {
            Assert.Equal(150, GetSizeSetHelper.GetSizeSet(SizeType.Large).DefaultRadius);
            Assert.Equal(48, GetSizeSetHelper.GetSizeSet(SizeType.Large).IconHeight);
            Assert.Equal(75, GetSizeSetHelper.GetSizeSet(SizeType.Small).DefaultRadius);
            Assert.Equal(9, GetSizeSetHelper.GetSizeSet(SizeType.Small).FontSize);
            Assert.Equal(0, GetSizeSetHelper.GetSizeSet((SizeType)0).Width);
            Assert.Equal(13, GetSizeSetHelper.lineStringMax(SizeType.Large));
        }

        [Fact]
        public void WheelNotchesGiveDirectionAndDelta()
        {
            WheelData forward = new WheelData { State = 120 << 16 };
            Assert.Equal(WheelDirection.Forward, forward.Direction);
            Assert.Equal(120, forward.WheelDelta);
            Assert.True(forward.IsOneWheel);

            WheelData backward = new WheelData { State = unchecked((int)0xFF880000) };
            Assert.Equal(WheelDirection.Backward, backward.Direction);
            Assert.Equal(120, backward.WheelDelta);
            Assert.False(backward.IsOneWheel);
        }

        [Fact]
        public void GlobalDescriptionReadsItsTextFromTheResources()
        {
            Assert.Equal("回転レート", new GlobalDescriptionAttribute("rotatingRate").Description);
            Assert.Equal("Opacity", new GlobalDescriptionAttribute("opacity").Description);
            Assert.Null(new GlobalDescriptionAttribute("noSuchKey").Description);
        }
    }
}
