/*
 * Pins the server certificate for UnityWebRequest: a certificate is accepted only when its public
 * key, read as a hex string, equals PubKey. Any other key is rejected, including a renewed
 * certificate with a new key pair, so PubKey has to change whenever the server key changes.
 */
using UnityEngine.Networking;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Network
{
    public class CustomCertificateHandler : CertificateHandler
    {
        //自定义 当前客户端的 公钥(截取自 下载的证书)
        private const string PubKey =
            "3082010A0282010100C92DE6F41C9269B2F1D914285C90477673DD6A365D3BD7DA296E5F90C54DAB96DDA095A23DFC9E9D85F19D1D89F930F00A585C2F97A0EFEF79D90D23C98097EADCE4FEB4F2B5F81ACAABF70FA7F48E5AE6040FE56874EF9239F82865B455AEC29FC8D2D2F7034988DBADD14945B3C057B1A6FD77398FFC27BEE9CF68E1BF837DE09E8490830E79A24C6E62DC4FA79E37C97AA8B38C2D4D13E6491F95ED7FCAC7B5FBD4795141FADCCC019CDB709DB75378A0DB1E1EE844BB3F611709B6C2ED93DD07C3189ABB4C657575D9DC9CF30472AAAEC07012F39C5558E4CF2AECA0B1D9CE1336FF05B721DFE74DB0E6FC9139C4C5BB7B782E0EA2032A420301335D45B30203010001";

        /// <summary>
        /// This is an exact, case-sensitive string comparison; returning false makes the request
        /// fail certificate validation.
        /// </summary>
        protected override bool ValidateCertificate(byte[] certificateDat)
        {
            //获取 证书 二进制数据 公钥
            string key = new X509Certificate2(certificateDat).GetPublicKeyString();
            if (key != null && key.Equals(PubKey)) //匹配公钥key
            {
                return true;
            }
            else
            {
                return false;
            };
        }
    }
}
