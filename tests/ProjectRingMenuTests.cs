using System;
using System.Runtime.InteropServices;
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

        /// <summary>
        /// The native mouse hook record as this process lays it out: the pointer-sized extra
        /// info is aligned after the time, at 24 in a 64-bit process.
        /// </summary>
        [Fact]
        public void MouseRecordIsReadWithItsPointerSizedExtraInfo()
        {
            IntPtr record = Marshal.AllocHGlobal(32);
            try
            {
                Marshal.WriteInt32(record, 0, 640);
                Marshal.WriteInt32(record, 4, 480);
                Marshal.WriteInt32(record, 8, 120 << 16);
                Marshal.WriteInt32(record, 12, 1);
                Marshal.WriteInt32(record, 16, 5000);
                Marshal.WriteInt32(record, 20, 0);
                Marshal.WriteIntPtr(record, IntPtr.Size == 8 ? 24 : 20, new IntPtr(0x1234));
                MouseState state = (MouseState)Marshal.PtrToStructure(record, typeof(MouseState));
                Assert.Equal(new System.Drawing.Point(640, 480), state.Point);
                Assert.Equal(WheelDirection.Forward, state.WheelData.Direction);
                Assert.True(state.Flag.IsInjected);
                Assert.Equal(5000, state.Time);
                Assert.Equal(new IntPtr(0x1234), state.ExtraInfo);
            }
            finally
            {
                Marshal.FreeHGlobal(record);
            }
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
