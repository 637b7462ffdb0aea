// Stand-in for the licence manager's COM library LICENSEMANAGERLib. It always refuses: no
// licence is ever granted.
using System;

namespace LICENSEMANAGERLib
{
    public class LicenseValidatorClass
    {
        public void AcquireLicense(string featureId, string version)
        {
            throw new InvalidOperationException(string.Format("No licence for {0} {1}.", featureId, version));
        }
    }
}
