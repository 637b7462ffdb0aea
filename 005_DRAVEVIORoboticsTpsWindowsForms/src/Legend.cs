/*
 * Describes a Graph's legend: whether it is shown, where it is placed, its font and text colour,
 * and the symbol drawn for each data series. The only constructor takes all five settings, so
 * callers must supply each one. Each property uses NotifyParentProperty so that edits refresh the
 * owning Graph in a property grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Windows.Forms.GraphInternal;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.LegendConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public class Legend : ViComponent
    {
        /// <summary>
        /// There is no parameterless constructor, so code that creates a Legend must pass the
        /// symbol, placement, font, colour and visibility.
        /// </summary>
        public Legend(LegendSymbol legendSymbol, LegendPlacement location, Font font, Color foreColor, bool visible)
        {
        }

        [NotifyParentProperty(true)]
        [Browsable(true)]
        [Description("Determines whether the legend is visible or hidden")]
        public bool Visible
        {
            set
            {
            }
        }

        /// <summary>
        /// Placement uses the LegendPlacement enum.
        /// </summary>
        [Browsable(true)]
        [Description("The placement of the graph legend. The choices are Left, Right and Bottom.")]
        [NotifyParentProperty(true)]
        public LegendPlacement Location
        {
            set
            {
            }
        }

        /// <summary>
        /// The font is named by a string TypeConverter, like the axis and title fonts.
        /// </summary>
        [Browsable(true)]
        [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.TpsFontConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
        [Description("The legend's font")]
        [NotifyParentProperty(true)]
        public Font Font
        {
            set
            {
            }
        }

        [NotifyParentProperty(true)]
        [Description("The legend's text color")]
        [Browsable(true)]
        public Color ForeColor
        {
            set
            {
            }
        }

        /// <summary>
        /// This is the only Legend property hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        [Description("The symbol that will be drawn for each data series")]
        [NotifyParentProperty(true)]
        public LegendSymbol LegendSymbol
        {
            set
            {
            }
        }
    }
}
