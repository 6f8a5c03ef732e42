// Stand-in for the CA key (USB certificate) client: reads the certificate file that the
// CA_CERT environment variable names; with none, it fails as with no key inserted.
using System;
using System.Security.Cryptography.X509Certificates;

namespace TorveRex.Bizlogic.Common
{
    public class CaCerInfo
    {
        public string CertUnitName { get; set; }
    }

    public class ZtbCaExternalProxy
    {
        public CaCerInfo GetCertInfo(string caType, string keyType, string method)
        {
            string path = Environment.GetEnvironmentVariable("CA_CERT");
            if (string.IsNullOrEmpty(path))
            {
                throw new InvalidOperationException("未插入CA锁");
            }
            var info = new CaCerInfo { CertUnitName = "" };
            foreach (string part in new X509Certificate2(path).SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines).Split('\n'))
            {
                if (part.Trim().StartsWith("O="))
                {
                    info.CertUnitName = part.Trim().Substring(2);
                }
            }
            return info;
        }
    }
}
