/*
 * Adds a key exchange on top of a plain socket connection. After connecting, setupSecureChannel
 * reads an RSA public key that the server sends encrypted with AES under the static key and IV. It
 * checks that key's SHA1 hash against PublicKeyPin, then sends back this connection's own AES key
 * and IV, each encrypted with the RSA key.
 */
using System;
using Thrift.Protocol;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Thrift.Transport
{
    /// <summary>
    /// Wrapper implementation of <see cref="TTransport"/> for sockets.
    /// </summary>
    public class TSecureSocket : TSocket
    {
        protected const int header_size = 4;
        // Static handshake key/IV (hex) and the SHA1-base64 pin of the server's public key; the host sets them from its settings.
        public static string StaticAesKey = "AES_KEY_PLACEHOLDER", StaticAesIV = "AES_IV_PLACEHOLDER", PublicKeyPin = "m8Cj7lwa+fESWAryqVm14m4Fbm1=";
        protected byte[] aesKey;
        protected byte[] aesVector;
        protected TTransport transport;

		protected TProtocol protocol;

		/// <summary>
		/// Initializes a new instance of the <see cref="Thrift.Transport.TSecureSocket"/> class.
		/// </summary>
		public TSecureSocket(string host, int port,byte[] AesKey,byte[] AesVector)
            :base(host,port)
		{
            aesKey = AesKey;
            aesVector = AesVector;
            // Because the framed transport sits over this socket, ReadBinary reads from one
            // incoming frame and the two writes leave as a single frame on Flush.
            transport = new TFramedTransport(this);
            protocol = new TBinaryProtocol(transport);
        }
		public override void Open()
        {
            base.Open();
            // The handshake needs an open stream, so it always follows base.Open.
            setupSecureChannel();
        }

		protected void setupSecureChannel()
		{
			AES aes = new AES(StaticAesKey, StaticAesIV);
            //Step.2 解密
			byte[] encrypt1 = protocol.ReadBinary();

			byte[] origin_key = aes.Decrypt(encrypt1);

			// The decrypted bytes are the public key as base64 text, which is both hashed and
			// decoded below.
			string str1 = System.Text.Encoding.Default.GetString (origin_key);
			//检验公钥
			CheckPublicKey (str1);
            //Step.3 公钥
			RSAParameters rsaParam;
			rsaParam = getRSAParams(str1);
			byte[] dataBfRSA1 = RSAEncrypt(aesKey, rsaParam);
			byte[] dataBfRSA2 = RSAEncrypt(aesVector,rsaParam);

			protocol.WriteBinary(dataBfRSA1);
			protocol.WriteBinary (dataBfRSA2);

			transport.Flush ();
		}

		void  CheckPublicKey(string PubKey)
		{
			// 公钥模和指数 sha1值
			string md5 = PublicKeyPin;
			// A mismatch throws before any key material is sent.
			if(sha(PubKey) != md5){

				throw  new Exception("pubkey is wrong");
			}

		}
		static string sha(string ConvertString)
		{
			byte[] bytes = System.Text.Encoding.Default.GetBytes(ConvertString);
			SHA1 enc = new SHA1CryptoServiceProvider();
			byte[] resultArr = enc.ComputeHash(bytes);
			string result = Convert.ToBase64String(resultArr);
			return result;
		}
		RSAParameters getRSAParams(string hashKey)
		{
			
			RSAParameters rsaParams;
			rsaParams = new RSAParameters();
			byte[] keyBuf = Convert.FromBase64String(hashKey);

			// 1024 bit 模，128字节
			int mod_length = 128;
			int exponent_length = 3;

			byte[] modArr = new byte[mod_length];
			byte[] exponentArr = new byte[exponent_length];

			// The modulus is bytes 29 to 156 of the decoded key and the exponent is bytes 159 to
			// 161. A buffer shorter than 162 bytes throws.
			for(int i = 0;i < mod_length;i ++){

				modArr[i] = keyBuf[29 + i];
			}
			rsaParams.Modulus = modArr;

			for (int i = 0; i < exponent_length; i++) {

				exponentArr[i] = keyBuf[29+ 130 + i];
			}
			rsaParams.Exponent = exponentArr;
			return rsaParams;

		}
		public  byte[] RSAEncrypt(byte[] DataToEncrypt, RSAParameters p)
		{
			try
			{
				using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
				{
					RSA.ImportParameters(p);
					// Passing false selects PKCS#1 v1.5 padding. A CryptographicException makes
					// this method return null.
					return RSA.Encrypt(DataToEncrypt, false);
				}
			}
			catch (CryptographicException)
			{
				{
					return null;
				}
			}
		}
    }
}
