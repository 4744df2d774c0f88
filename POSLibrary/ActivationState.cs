using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace POSLibrary
{
    /// <summary>
    /// Machine code and activation check. An activation key is the vendor's RSA signature
    /// (SHA-256, PKCS#1 v1.5) over the machine code, Base64 in the "ActivationKey" app setting.
    /// </summary>
    public static class ActivationState
    {
        #region Vendor Key

        // Public half of the vendor's activation key pair (2048-bit RSA).
        private const string VendorModulus = "n4D/omMa+UjwgBWHjXVDChE/B3jTdbgHkP6BmbXBlGXYKFUzICe7bht8e0ndYHg9vZFKSyMvXR74/XACsacnvXKxFcWZFPkcgHb+40//bnGCk+duIlrKPi+jcHZFJnpR53MfXfwuWxAzs470IZLsbjIIJ8K3Pxwf/iyFUKHK715siDoOSN1WOelm87YJRgTQq131Sh5pGikW6VYTE4jNUI0mCQeFa2E7EUpbqlKPLgHC/n2MNKs+hNWwNrNnSVMs32pgJsYPHfm5bmsVeFBHUT4G2YNoHuCDl2ebcEGnBJ8g7DvM/TJZeBFgjsIPoHwxOT+4ISHZ1ytXKBvvNPpVdw==";
        private const string VendorExponent = "AQAB";

        #endregion

        #region Machine Code

        /// <summary>
        /// A stable code for this machine: the SHA-256 of its name and the operating system's machine
        /// id, as five groups of four hex digits, e.g. "3F2A-09BC-77D1-E460-5A1B".
        /// </summary>
        public static string MachineCode()
        {
            string source = Environment.MachineName.ToUpperInvariant() + "|" + MachineId();
            byte[] hash;
            using (SHA256 sha = SHA256.Create())
            {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
            }

            StringBuilder code = new StringBuilder();
            for (int i = 0; i < 10; i++)
            {
                if (i > 0 && i % 2 == 0)
                {
                    code.Append('-');
                }
                code.Append(hash[i].ToString("X2"));
            }
            return code.ToString();
        }

        /// <summary>
        /// The operating system's id of this installation: /etc/machine-id on Unix, the
        /// Cryptography MachineGuid on Windows; empty when none can be read.
        /// </summary>
        private static string MachineId()
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX)
                {
                    foreach (string file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    {
                        if (File.Exists(file))
                        {
                            return File.ReadAllText(file).Trim();
                        }
                    }
                    return string.Empty;
                }

                using (var key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    object guid = key == null ? null : key.GetValue("MachineGuid");
                    return guid == null ? string.Empty : guid.ToString();
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion

        #region Activation

        /// <summary>
        /// True when the "ActivationKey" setting holds the vendor's signature over
        /// <see cref="MachineCode"/>; false when it is missing or invalid. Never throws.
        /// </summary>
        public static bool IsUserMachineAuthorized()
        {
            try
            {
                string activationKey = ConfigurationManager.AppSettings["ActivationKey"];
                if (string.IsNullOrWhiteSpace(activationKey))
                {
                    return false;
                }

                byte[] signature = Convert.FromBase64String(activationKey.Trim());
                byte[] data = Encoding.UTF8.GetBytes(MachineCode());
                using (RSA rsa = RSA.Create())
                {
                    rsa.ImportParameters(new RSAParameters
                    {
                        Modulus = Convert.FromBase64String(VendorModulus),
                        Exponent = Convert.FromBase64String(VendorExponent)
                    });
                    return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                }
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
