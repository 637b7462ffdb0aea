using System;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace DRAVEVIO.Robotics.Tps.IxreLin
{
    /// <summary>
    /// Converter for fonts that TpsFontSerializer writes as TpsFont properties.
    /// </summary>
    public class TpsFontConverter : FontConverter
    {
        /// <summary>
        /// The type holding the TpsFont properties, resolved through the serialization manager so
        /// the designer's own reference to the controls assembly is used.
        /// </summary>
        public static Type GetTpsFontType(IDesignerSerializationManager manager)
        {
            return manager.GetType("DRAVEVIO.Robotics.Tps.Windows.Forms.TpsFont, DRAVEVIO.Robotics.Tps.Windows.Forms");
        }

        /// <summary>
        /// The name of the TpsFont property for the font, such as "Font12" or "Font12b".
        /// </summary>
        public static string GetTpsFontName(Font font)
        {
            return string.Format("Font{0}{1}", font.Size, font.Bold ? "b" : string.Empty);
        }
    }
}
