/*
 * Static helpers that DES-encrypt one file into another and decrypt one back as text. Both use a
 * key and an IV taken from the ASCII bytes of sSecretKey. The class also offers a random DES key
 * generator and an import of the Windows memory-zeroing routine.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace CyleZo
{
    class FileSecretHelper
    {
        /// <summary>
        /// Its ASCII bytes serve as both key and IV. DES needs exactly eight bytes, and the Key and
        /// IV setters throw for any other length.
        /// </summary>
        public static string sSecretKey = "CHANGEME";  //定义密钥

        //清除内存数据
        [DllImport("KERNEL32.DLL",EntryPoint="RtlZeroMemory")]
        public static extern bool ZeroMemory(IntPtr Destination,int Length);
        //生成DES密钥
        public static string GenerateKey()
        {
            // Returns the eight random key bytes of a new DES instance decoded as ASCII text; it
            // does not change sSecretKey.
            DESCryptoServiceProvider desMan = (DESCryptoServiceProvider)DES.Create();
            return System.Text.Encoding.ASCII.GetString(desMan.Key);
        }

        //加密方法
        public static void EncryptFile(string sInputFilename, string sOutputFilename)
        {
            // The whole input is read into one buffer of the file's length and written through the
            // encryptor. Closing the CryptoStream writes the final padded block and closes the
            // output stream, so the output is complete only after that Close.
            FileStream fsInput = new FileStream(sInputFilename, FileMode.Open, FileAccess.Read);
            FileStream fsOutput = new FileStream(sOutputFilename, FileMode.Create, FileAccess.Write);
            //加密
            DESCryptoServiceProvider desMan = new DESCryptoServiceProvider();
            desMan.Key = ASCIIEncoding.ASCII.GetBytes(sSecretKey);
            desMan.IV = ASCIIEncoding.ASCII.GetBytes(sSecretKey);
            ICryptoTransform desEncrypt = desMan.CreateEncryptor();
            CryptoStream cryStream = new CryptoStream(fsOutput, desEncrypt, CryptoStreamMode.Write);

            //解析加密内容并写入文件
            byte[] bytearrayinput = new byte[fsInput.Length];
            fsInput.Read(bytearrayinput, 0, bytearrayinput.Length);
            cryStream.Write(bytearrayinput, 0, bytearrayinput.Length);
            cryStream.Flush();
            fsInput.Flush();
            fsOutput.Flush();
            cryStream.Close();
            fsInput.Close();
            fsOutput.Close();
        }

        /// <summary>
        /// The decrypted bytes are read back as text through a StreamReader and rewritten with a
        /// StreamWriter, so the result is a text round trip rather than a byte copy. A wrong key or
        /// damaged input fails during ReadToEnd, when the padding is checked.
        /// </summary>
        public static void DecryptFile(string sInputFilename, string sOutputFilename)
        {

            DESCryptoServiceProvider desMan = new DESCryptoServiceProvider();
            desMan.Key = ASCIIEncoding.ASCII.GetBytes(sSecretKey);
            desMan.IV = ASCIIEncoding.ASCII.GetBytes(sSecretKey);
            FileStream fsInput = new FileStream(sInputFilename, FileMode.Open, FileAccess.Read);
            ICryptoTransform desdecrypt = desMan.CreateDecryptor();
            CryptoStream cryStream = new CryptoStream(fsInput, desdecrypt, CryptoStreamMode.Read);
            // The path constructor creates the output file or replaces an existing one.
            StreamWriter sw = new StreamWriter(sOutputFilename);
            sw.Write((new StreamReader(cryStream)).ReadToEnd());
            sw.Flush();
            sw.Close();
            cryStream.Close();
            fsInput.Close();

        }

    }
}
