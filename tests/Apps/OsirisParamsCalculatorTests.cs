using System.Resources;
using OsirisParamsCalculator;
using Xunit;

namespace Ixsalin.Tests.Apps
{
    public class OsirisParamsCalculatorTests
    {
        [Fact]
        public void CalculatesDistanceFocusAndFNumber()
        {
            var model = new MainModel { LensType = LensType.Old };
            model.TargetField = "2";
            Assert.Equal("3.33m", model.MinDistance);
            model.LensType = LensType.New;
            Assert.Equal("3.26m", model.MinDistance);
            model.Distance = "3";
            model.TargetDepth = "0.5";
            Assert.Equal("2", model.FocusScale);
            Assert.Equal("f16, (DoF: 0.55m)", model.FStopNumber);
            model.TargetDepth = "0.1";
            Assert.StartsWith("f8,", model.FStopNumber);
            Assert.Equal(2.44, Work.CalcFocusScale(3.0, LensType.New), 3);
            Assert.Equal(37.98, Work.CalcFocusScale(1.0, LensType.Old), 2);
        }

        [Fact]
        public void InvalidDistanceIsRefused()
        {
            var model = new MainModel { LensType = LensType.Old };
            model.Distance = "0.5";
            Assert.Equal("Distance must be >= 0.70m", model["Distance"]);
            Assert.Equal("", model.FocusScale);
            model.Distance = "x";
            model.CalcFocus.Execute(null);
            Assert.Equal("You must enter a valid distance ", model["Distance"]);
            model.TargetField = "x";
            model.Distance = "3";
            Assert.False(string.IsNullOrEmpty(model["TargetField"]));
            Assert.NotEmpty((byte[])new ResourceManager("OsirisParamsCalculator.Properties.Resources", typeof(MainModel).Assembly).GetObject("HelpMain"));
        }
    }
}
