/*
 * Checks how TpsViewAttribute stores its arguments: ".dll" is appended to the assembly name only
 * when it is absent, and ResourceAssembly stays null unless it is passed as the optional last
 * argument.
 */
using DRAVEVIO.Robotics.Tps.Taf;
using Xunit;

namespace DRAVEVIO.Tests
{
  public class TafTests
  {
    [Fact]
    public void TpsViewAttributeAddsDllOnlyWhereMissingAndLeavesResourceAssemblyUnset()
    {
      TpsViewAttribute plain = new TpsViewAttribute("View", "menu.gif", "bar.gif", "TpsViewX", "X.Y",
        StartPanelLocation.Left, TpsViewType.Static);
      // "TpsViewX" gains ".dll" here, while the second instance below passes "TpsViewX.dll" and it
      // stays unchanged.
      Assert.Equal("TpsViewX.dll", plain.AssemblyName);
      Assert.Null(plain.ResourceAssembly);
      Assert.Equal("bar.gif", plain.TaskBarImagePath);
      Assert.Equal("menu.gif", plain.DRAVEVIOMenuImagePath);

      TpsViewAttribute localized = new TpsViewAttribute("View", "menu.gif", "bar.gif", "TpsViewX.dll", "X.Y",
        StartPanelLocation.Left, TpsViewType.Static, "TpsViewX.resources.dll");
      Assert.Equal("TpsViewX.dll", localized.AssemblyName);
      Assert.Equal("TpsViewX.resources.dll", localized.ResourceAssembly);
    }
  }
}
