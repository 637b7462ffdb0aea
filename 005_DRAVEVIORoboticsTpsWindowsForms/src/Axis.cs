/*
 * Declares the abstract base for chart axes: a ViComponent whose settings are exposed as
 * write-only properties with designer metadata, with no getters. The settings cover a numeric or
 * date/time range, tick counts and colours, label fonts, format and precision, a caption, the
 * scaling type and visibility. Every property carries NotifyParentProperty, so a property grid
 * refreshes the owning object, such as a Graph's XAxis or YLeftAxis, when one of them is edited.
 * Browsable splits the settings: the numeric range, precision, caption, axis type and visibility
 * are listed in the grid, while the date range, tick, colour and font settings are not. None of
 * the setters here keeps the value it receives.
 */
using System;
using DRAVEVIO.Robotics.Tps.Windows.Forms.GraphInternal;
using System.Drawing;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// The converter is given as an assembly-qualified type name string rather than a Type, so it
    /// is resolved by name only when a designer asks for it.
    /// </summary>
    [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.AxisConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public abstract class Axis : ViComponent
    {
        /// <summary>
        /// Together with MaxValue, this forms the numeric range that applies when autoscale is off.
        /// Both are virtual, so a derived axis can override them.
        /// </summary>
        [Description("The minimum value for the axis if autoscale is not applied")]
        [NotifyParentProperty(true)]
        [Browsable(true)]
        public virtual double MinValue
        {
            set
            {
            }
        }

        /// <summary>
        /// This is the date/time counterpart of MinValue, paired with MaxDateValue, and is hidden
        /// from the property grid.
        /// </summary>
        [NotifyParentProperty(true)]
        [Browsable(false)]
        [Description("The minimum date/time value for the axis if autoscale is not applied")]
        public virtual DateTime MinDateValue
        {
            set
            {
            }
        }

        /// <summary>
        /// This is the upper end of the numeric range that begins at MinValue.
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [Description("The maximum value for the axis if autoscale is not applied")]
        public virtual double MaxValue
        {
            set
            {
            }
        }

        [Description("The maximum date/time value for the axis if autoscale is not applied")]
        [NotifyParentProperty(true)]
        [Browsable(false)]
        public virtual DateTime MaxDateValue
        {
            set
            {
            }
        }

        /// <summary>
        /// Major ticks are counted between MinValue and MaxValue. Minor ticks are counted
        /// separately between each pair of major ticks.
        /// </summary>
        [NotifyParentProperty(true)]
        [Browsable(false)]
        [Description("The number of major tick marks between the min and max values")]
        public int MajorTickCount
        {
            set
            {
            }
        }

        [Description("The number of minor tick marks between each major tick mark")]
        [NotifyParentProperty(true)]
        [Browsable(false)]
        public int MinorTickCount
        {
            set
            {
            }
        }

        [NotifyParentProperty(true)]
        [Description("The color used for minor tick marks")]
        [Browsable(false)]
        public Color MinorTickColor
        {
            set
            {
            }
        }

        [Browsable(false)]
        [NotifyParentProperty(true)]
        [Description("The color used for major tick marks")]
        public Color MajorTickColor
        {
            set
            {
            }
        }

        [NotifyParentProperty(true)]
        [Browsable(false)]
        [Description("The color used for tick labels")]
        public Color TickLabelColor
        {
            set
            {
            }
        }

        [NotifyParentProperty(true)]
        [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.TpsFontConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
        [Browsable(false)]
        [Description("The Font used for tick labels")]
        public Font TickLabelFont
        {
            set
            {
            }
        }

        /// <summary>
        /// Selects between generated labels and user-supplied ones. TickDateFormat and
        /// TickLabelPrecision are the settings that shape the generated text.
        /// </summary>
        [NotifyParentProperty(true)]
        [Browsable(false)]
        [Description("Determines if labels for a chart axis are automatically generated (Default or DateTime) or are provided by the user (Custom).")]
        public LabelFormat TickLabelFormat
        {
            set
            {
            }
        }

        /// <summary>
        /// This is a .NET DateTime format string, used for X-axis labels when the values are dates.
        /// </summary>
        [NotifyParentProperty(true)]
        [Browsable(false)]
        [Description("String that determines the format of X-axis DateTime tick labels. Standard .Net format strings may be used.")]
        public string TickDateFormat
        {
            set
            {
            }
        }

        /// <summary>
        /// This is listed in the property grid, unlike the other tick-label settings.
        /// </summary>
        [Description("Number of decimal places displayed by tick labels")]
        [NotifyParentProperty(true)]
        [Browsable(true)]
        public int TickLabelPrecision
        {
            set
            {
            }
        }

        [Description("A label that describes the data type this axis represents.")]
        [Browsable(true)]
        [NotifyParentProperty(true)]
        public string Label
        {
            set
            {
            }
        }

        [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.TpsFontConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
        [NotifyParentProperty(true)]
        [Browsable(false)]
        [Description("The Font used for the axis label")]
        public Font LabelFont
        {
            set
            {
            }
        }

        [NotifyParentProperty(true)]
        [Browsable(false)]
        [Description("The color used for tick labels")]
        public Color LabelColor
        {
            set
            {
            }
        }

        /// <summary>
        /// The AxisType enum is named the same as this property. Inside this class, the type name
        /// resolves through the property's declared type.
        /// </summary>
        [NotifyParentProperty(true)]
        [Description("Determines axis scaling. Choices are Normal, Inverted, and Logarithmic.")]
        [Browsable(true)]
        public AxisType AxisType
        {
            set
            {
            }
        }

        [NotifyParentProperty(true)]
        [Browsable(true)]
        [Description("Determines the visibility of the axis.")]
        public bool Visible
        {
            set
            {
            }
        }

        /// <summary>
        /// XAxis and YAxis call this parameterless constructor implicitly from both of their
        /// constructors.
        /// </summary>
        public Axis()
        {
        }
    }
}
