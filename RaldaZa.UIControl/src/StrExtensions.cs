/*
 * Builds a string of n copies of str by block-copying its chars; BlockCopy counts bytes, which is
 * why each char length is multiplied by 2. For example, "0".RepeatString(3) gives "000".
 */
namespace RaldaZa.UIControl
{
    public static class StrExtensions
    {
        /// <summary>复制 N 个相同的字符。</summary>
        public static string RepeatString(this string str, int n)
        {
            char[] chars = str.ToCharArray();
            char[] newChars = new char[chars.Length * n];
            for (int i = 0; i < n; i++)
                System.Buffer.BlockCopy(chars, 0, newChars, i * chars.Length * 2, chars.Length * 2);
            return new string(newChars);
        }
    }
}
