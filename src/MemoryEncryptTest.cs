/*
 * Editor context-menu check that string encryption round-trips, logging an error whenever
 * decrypting an encrypted sample does not give back the original text.
 */
using UnityEngine;
using System;
using BrilaVia;

public class MemoryEncryptTest : MonoBehaviour
{
    public string str = "abcdefg";

    [ContextMenu("Encrypt")]
    public void TestEncrypt()
    {
        string orginalS = "hello";
        string encrypt1 = MemoryEncrypt.Encrypt(orginalS);
        string decrypt1 = MemoryEncrypt.Decrypt(encrypt1);
        if (!orginalS.Equals(decrypt1))
        {
            Debug.LogError("encrypt:" + encrypt1 + " decrypt:" + decrypt1 + " not equal");
        }

        // A four-letter sample follows the five-letter one, so the reversal is tested both with
        // and without a middle byte, and the key changes from 5 to 4.
        orginalS = "hell";
        encrypt1 = MemoryEncrypt.Encrypt(orginalS);
        decrypt1 = MemoryEncrypt.Decrypt(encrypt1);
        if (!orginalS.Equals(decrypt1))
        {
            Debug.LogError("encrypt:" + encrypt1 + " decrypt:" + decrypt1 + " not equal");
        }
    }
}
