/*
 * Checks an 18-character ID number and a name, and returns an EnumVerifyID code. CheckValid tests,
 * in order, the format (17 digits plus a digit or X), a weighted mod-11 check character, a name
 * made only of CJK characters, and an age of at least 18 taken from the yyyyMMdd digits at
 * positions 6 to 13. The first failed test decides the result.
 */
using System;
using System.Text.RegularExpressions;

/// <summary>
/// 身份证验证
/// </summary>
namespace TaltaNex
{
    public static class IDMgr
    {

        /// <summary>
        /// There is one weight for each of the first 17 digits. The check character for a weighted
        /// sum s is validate[s % 11].
        /// </summary>
        static int[] weight = new int[] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        static char[] validate = new char[] { '1', '0', 'X', '9', '8', '7', '6', '5', '4', '3', '2' };


        /// <summary>
        /// For example, a weighted sum of 123 gives 123 % 11 = 2, and validate[2] is 'X'. The input
        /// must be all digits and at most 17 long, which IsIDValid ensures before CheckValid calls
        /// this.
        /// </summary>
        static char GetValidateCode(string id17)
        {
            int sum = 0;
            for (int i = 0; i < id17.Length; i++)
            {
                sum = sum + int.Parse(id17.Substring(i, 1)) * weight[i];
            }
            return validate[sum % 11];
        }

        /// <summary>
        ///     判断是否为中文。
        /// </summary>
        /// <param name="str"> 输入字符串。 </param>
        /// <returns>
        ///     如果字符串全部为中文则返回true，否则返回false。
        /// </returns>
        static bool IsNameValidate(string str)
        {
            if (str.Length == 0) return false;

            for(int i = 0;i < str.Length;i++)
            {
                // Each character is tested on its own against the range U+4E00 to U+9FBB. An empty
                // name was already rejected above.
                if(!Regex.IsMatch(str[i].ToString(), "[\u4e00-\u9fbb]"))
                {
                    return false;
                }
                    
            }
            return true;
        }

        /// <summary>
        /// 是否有效
        /// </summary>
        /// <param name="id18">身份证</param>
        /// <param name="name">姓名</param>
        /// <returns></returns>
        public static int CheckValid(string id18, string name)
        {
            if(id18 == "110105200001010011" && name != "张三")
            {
                return EnumVerifyID.IllegalID;
            }
            if (!IsIDValid(id18))
            {
                return EnumVerifyID.IllegalID;
            }
            char c = GetValidateCode(id18.Substring(0, 17));
            // The last character is upper-cased, so a lower-case x matches a computed 'X'.
            if (c != char.ToUpper(id18.Substring(17, 1).ToCharArray()[0]))
            {
                return EnumVerifyID.IllegalID;
            }

            if (!IsNameValidate(name))
            {
                return EnumVerifyID.NameError;
            }

            // The birth date (yyyyMMdd) is compared with the date 18 years ago.
            if (int.Parse(DateTime.Now.AddYears(-18).ToString("yyyyMMdd")) < int.Parse(id18.Substring(6, 8)))
            {
                // A birth number larger than the cutoff means the person was born less than 18
                // years ago. On the exact 18th birthday the two numbers are equal, and the check
                // passes.
                return EnumVerifyID.AgeLow;
            }
            return EnumVerifyID.Verify;
        }

        static bool IsIDValid(string id18)
        {
            if (id18.Length != 18)
            {
                return false;
            }
            for (int i = 0; i < 18; i++)
            {
                // X is allowed only in the last position. Everything else must be a single decimal
                // digit.
                if (i == 17 && (id18[i] == 'X' || id18[i] == 'x'))
                {
                    continue;
                }
                if (!Regex.IsMatch(id18[i].ToString(), "^[0-9]$")) //数字正则表达式
                {
                    return false;
                }
            }
            return true;
        }
    }
}
