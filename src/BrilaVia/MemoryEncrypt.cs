/*
 * Reversibly scrambles ints, longs and strings held in memory by turning them into bytes,
 * reversing the byte order and XOR-ing every byte with the array length modulo 256.
 * Encrypt(byte[]) and DecryptImpl undo each other, and the XOR key depends only on the length,
 * which neither step changes, so decrypting needs no stored key. Strings pass through Latin1
 * between the two steps; Latin1 maps each byte to one char and back, so the scrambled bytes
 * survive being held as a string.
 */
using System;
using System.Text;

namespace BrilaVia
{
    public class MemoryEncrypt
    {
        public static int Encrypt(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            // For an int the array has four bytes, so the key is 4: bytes [1,0,0,0] become
            // [0,0,0,1] after the reversal and [4,4,4,5] after the XOR.
            Encrypt(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        public static int Decrypt(int EncryptValue)
        {
            byte[] bytes = BitConverter.GetBytes(EncryptValue);
            DecryptImpl(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        public static long Encrypt(long value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Encrypt(bytes);
            return BitConverter.ToInt64(bytes, 0);
        }

        public static long Decrypt(long EncryptValue)
        {
            byte[] bytes = BitConverter.GetBytes(EncryptValue);
            DecryptImpl(bytes);
            return BitConverter.ToInt64(bytes, 0);
        }

        public static string Encrypt(string value)
        {
            byte[] bytes = Encoding.Default.GetBytes(value);
            Encrypt(bytes);
            return Encoding.Latin1.GetString(bytes);
        }

        public static string Decrypt(string EncryptValue)
        {
            byte[] bytes = Encoding.Latin1.GetBytes(EncryptValue);
            DecryptImpl(bytes);
            return new string(Encoding.Default.GetChars(bytes));
        }

        // 加密
        private static void Encrypt(byte[] bytes)
        {
            // 反转数组
            int length = bytes.Length;
            int mid = length / 2;
            // With an odd length the middle byte stays in place, and an empty array is left
            // unchanged.
            for (int i = 0; i < length && i < mid; i++)
            {
                swap(ref bytes[i], ref bytes[length - i - 1]);
            }

            // 异或
            byte xor = (byte)(length % 256);
            for (int i = 0; i < length; i++)
            {
                bytes[i] ^= xor;
            }
        }

        // 解密
        private static void DecryptImpl(byte[] bytes)
        {
            int length = bytes.Length;

            // 异或
            byte xor = (byte)(length % 256);
            for (int i = 0; i < length; i++)
            {
                bytes[i] ^= xor;
            }

            // 反转数组
            int mid = length / 2;
            for (int i = 0; i < length && i < mid; i++)
            {
                swap(ref bytes[i], ref bytes[length - i - 1]);
            }
        }

        private static void swap(ref byte a, ref byte b)
        {
            byte c = a;
            a = b;
            b = c;
        }
    }
}
