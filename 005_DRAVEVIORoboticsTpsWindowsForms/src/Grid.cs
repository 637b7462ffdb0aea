/*
 * Describes one set of grid lines for a Graph: separate horizontal and vertical visibility, a
 * colour and a line thickness. A Graph holds two Grid instances, one for the major grid and one
 * for the minor grid. Each property uses NotifyParentProperty so that edits refresh the owning
 * Graph in a property grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Windows.Forms.GraphInternal;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.GridConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public class Grid : ViComponent
    {
        public Grid()
        {
        }

        /// <summary>
        /// This constructor sets all four grid settings in one call. The parameterless constructor
        /// leaves them at whatever the class defaults are.
        /// </summary>
        public Grid(bool horizontalVisible, bool verticalVisible, Color color, int lineThickness)
        {
        }

        [NotifyParentProperty(true)]
        [Browsable(true)]
        [Description("Determines whether the horizontal grid is visible or hidden")]
        public bool HorizontalVisible
        {
            set
            {
            }
        }

        [NotifyParentProperty(true)]
        [Description("Determines whether the vertical grid is visible or hidden")]
        [Browsable(true)]
        public bool VerticalVisible
        {
            set
            {
            }
        }

        /// <summary>
        /// A single colour is shared by the horizontal and vertical lines.
        /// </summary>
        [NotifyParentProperty(true)]
        [Browsable(true)]
        [Description("The color of the grid")]
        public Color Color
        {
            set
            {
            }
        }

        /// <summary>
        /// Thickness is an int with no range check in this class.
        /// </summary>
        [NotifyParentProperty(true)]
        [Description("The thickness of the grid line")]
        [Browsable(true)]
        public int LineThickness
        {
            set
            {
            }
        }
    }
}
