// Stands in for the device document designer of Visual Studio's Compact Framework designer
// (Microsoft.CompactFramework.Design), from which IxreLin's TpsFormDesigner derives. Mono's
// System.Design DocumentDesigner does the work: it is the root designer of a user control.
using System.Windows.Forms.Design;

namespace Microsoft.CompactFramework.Design
{
    public class DeviceUserControlDocumentDesigner : DocumentDesigner
    {
    }
}
