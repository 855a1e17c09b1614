namespace BelviVo
{
    /// <summary>
    /// DLG文件正文的对称字符异或（Transform对称，加密与解密是同一操作），
    /// 作用在内存字符(char)上，和编码/字节无关。
    /// LooksEncrypted 用于让解密保持幂等：已经解密过的文本不会被二次解密。
    /// </summary>
    public static class DlgTextCipher
    {
        /// <summary>
        /// Transform XORs each char with SecretKey[i % key.Length], so the key repeats every three
        /// chars; applying Transform twice returns the original text.
        /// </summary>
        public const string SecretKey = "err";

        public static string Transform(string content)
        {
            char[] text = content.ToCharArray();
            char[] key = SecretKey.ToCharArray();
            for (int i = 0; i < text.Length; i++)
            {
                // The XOR runs on UTF-16 code units, so the result does not depend on any file
                // encoding, but it can contain control characters.
                text[i] = (char)(text[i] ^ key[i % key.Length]);
            }
            return new string(text);
        }

        /// <summary>
        /// 检测文本是否像已经加密的密文：密文里含有除回车、换行、制表符以外的控制字符。
        /// </summary>
        public static bool LooksEncrypted(string content)
        {
            if (content == null) return false;
            foreach (char c in content)
            {
                // A control character other than CR, LF or tab counts as ciphertext; plain record
                // text never contains one, so a single hit is enough. DEL counts too: the key turns
                // CR into DEL at two places in three, the mark left when no lower-case letter is.
                if (char.IsControl(c) && c != '\r' && c != '\n' && c != '\t') return true;
            }
            return false;
        }
    }
}
