/*
 * Describes a Graph's title: its text, whether it is shown, its colour and its font. The only
 * constructor takes all four settings. Each property uses NotifyParentProperty so that edits
 * refresh the owning Graph in a property grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Windows.Forms.GraphInternal;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.TitleConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public class Title : ViComponent
    {
        /// <summary>
        /// There is no parameterless constructor, so text, font, colour and visibility must all be
        /// supplied.
        /// </summary>
        public Title(string text, Font font, Color color, bool visible)
        {
        }

        /// <summary>
        /// The property Description gives the default text as an empty string.
        /// </summary>
        [Description("The text to be displayed. The default is \"\"")]
        [Browsable(true)]
        [NotifyParentProperty(true)]
        public string Text
        {
            set
            {
            }
        }

        /// <summary>
        /// The property Description says the title is hidden by default, so a title only shows once
        /// Visible is set to true.
        /// </summary>
        [Browsable(true)]
        [Description("Determines whether the text is visible or hidden. The default is false")]
        [NotifyParentProperty(true)]
        public bool Visible
        {
            set
            {
            }
        }

        [Description("The text color")]
        [NotifyParentProperty(true)]
        [Browsable(true)]
        public Color Color
        {
            set
            {
            }
        }

        /// <summary>
        /// The font is named by a string TypeConverter, like the Legend and axis fonts.
        /// </summary>
        [Description("The text font.")]
        [NotifyParentProperty(true)]
        [Browsable(true)]
        [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.TpsFontConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
        public Font Font
        {
            set
            {
            }
        }
    }
}
