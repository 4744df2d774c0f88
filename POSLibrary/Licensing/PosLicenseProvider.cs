using System;
using System.ComponentModel;

namespace POSLibrary.Licensing
{
    /// <summary>
    /// Grants a licence only on a machine whose activation key is valid (see
    /// <see cref="ActivationState.IsUserMachineAuthorized"/>).
    /// </summary>
    public class PosLicenseProvider : LicenseProvider
    {
        #region LicenseProvider

        /// <summary>
        /// Returns a licence when this machine is activated. Otherwise returns null, or throws a
        /// <see cref="LicenseException"/> naming the machine code and how to activate when exceptions are
        /// allowed.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (ActivationState.IsUserMachineAuthorized())
            {
                return new PosLicense(ActivationState.MachineCode());
            }

            if (allowExceptions)
            {
                string machineCode = ActivationState.MachineCode();
                throw new LicenseException(type, instance, string.Format(Strings.POSLibrary_POSServer_StartServices__0__, machineCode) + Environment.NewLine + string.Format(Strings.BackupRestore_BackupRestoreServer_StartServices__0__, machineCode));
            }
            return null;
        }

        #endregion

        #region PosLicense

        /// <summary>
        /// The licence of an activated machine; its key is the machine code.
        /// </summary>
        private class PosLicense : License
        {
            private readonly string licenseKey;

            public PosLicense(string machineCode)
            {
                licenseKey = machineCode;
            }

            /// <summary>
            /// The machine code the activation key was verified against.
            /// </summary>
            public override string LicenseKey
            {
                get { return licenseKey; }
            }

            /// <summary>
            /// Holds no resources.
            /// </summary>
            public override void Dispose()
            {
            }
        }

        #endregion
    }
}
