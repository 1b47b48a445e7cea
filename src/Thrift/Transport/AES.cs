using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Thrift.Transport
{
    public class AES
    {
        protected byte[] AesKey;    //AES密钥
        protected byte[] AesVector; //AES向量

        public AES(byte[] key, byte[] iv)
        {
            this.AesKey = key;
            this.AesVector = iv;
        }

        public AES(string key, string iv)
        {
            this.AesKey = ToBytes(key);
            this.AesVector = ToBytes(iv);
        }

        public byte[] ToBytes(string HexString)
        {
            int NumberChars = HexString.Length / 2;
            byte[] bytes = new byte[NumberChars];
            for (int i = 0; i < NumberChars; i++)
            {
                string byteStr = HexString.Substring(i * 2, 2);
                bytes[i] = System.Convert.ToByte(byteStr, 16);
            }

            return bytes;
        }


        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="data">被加密的明文</param>
        /// <param name="start">数据起始位置</param>
        /// <param name="len">加密数据的长度</param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] data, int start, int len)
        {
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.BlockSize = 128;
                aes.KeySize = 128;
                aes.FeedbackSize = 128;

                aes.Padding = PaddingMode.Zeros;
                aes.Mode = CipherMode.CBC;
                aes.Key = this.AesKey;
                aes.IV = this.AesVector;

                ICryptoTransform encrypt = aes.CreateEncryptor(this.AesKey, this.AesVector);

                // 创建内存流，存储密文
                using (MemoryStream mStream = new MemoryStream())
                {
                    // 创建加密流（另一种加密流）
                    using (CryptoStream cStream = new CryptoStream(mStream, encrypt, CryptoStreamMode.Write))
                    {
                        // 向加密流写入数据（所有的加密、解密、签名、验证操作，都要使用密钥流中转一下）
                        using (BinaryWriter bw = new BinaryWriter(cStream))
                        {
                            bw.Write(data, start, len); // 将数据写入到加密流
                        }

                        // 内存流相当于经过了加密过程的“密流”
                        byte[] encrypted = mStream.ToArray();

                        if (encrypted.Length % 16 != 0)
                        {
                            throw new System.Exception("Encrypt data length error: " + encrypted.Length);
                        }

                        return encrypted;
                    }
                }
            }
        }

        public byte[] Decrypt(byte[] encrypted)
        {
            if (encrypted.Length % 16 != 0)
            {
                throw new System.Exception("Decrypt data length error: " + encrypted.Length);
            }

            // 创建加密对象
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Key = this.AesKey;
                aes.IV = this.AesVector;

                // 创建解密器
                ICryptoTransform decrypt = aes.CreateDecryptor(aes.Key, aes.IV);

                // 获取密码文本
                // 创建内存流，将密文读入内存
                using (MemoryStream mStream = new MemoryStream(encrypted))
                {
                    // 创建解密流，经过解密过程
                    using (CryptoStream cStream = new CryptoStream(mStream, decrypt, CryptoStreamMode.Read))
                    {
                        // 创建读取流对象，读取密流，解密操作
                        using (BinaryReader br = new BinaryReader(cStream))
                        {
                            try
                            {
                                byte[] data = br.ReadBytes(encrypted.Length);
                                return data;
                            }
                            catch (System.Exception ex)
                            {
                                LogDebug.Log(ex.Message);
                                LogDebug.Log(ex.StackTrace);

                                string str = encrypted.Select(b => b.ToString()).Aggregate((a, b) => a + "," + b);
                                LogDebug.Log(str);

                                throw;
                            }
                        }
                    }
                }
            }
        }
    }
}
