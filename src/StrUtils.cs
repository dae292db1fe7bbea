/*
 * Provides string helpers. A sensitive-word filter uses a list that LoadSentiWords must load
 * before CheckSentiWord runs. A display-length count weighs CJK ideographs double. Logging helpers
 * print the call stack or each entry of a list or dictionary.
 */
using System.Collections.Generic;
using StackTrace = System.Diagnostics.StackTrace;
using UnityEngine;
using UnityEngine.UI;

namespace TaltaNex {

    /// <summary>
    /// 字符串工具类
    /// </summary>
    public static class StrUtils {
        /// <summary>
        /// 用于存储分割后的字符串
        /// </summary>
        private static string[] _sentiWords;

        /// <summary>
        /// 加载敏感词
        /// </summary>
        public static void LoadSentiWords() {
            // The resource is one comma-separated text and each piece becomes a word with no
            // trimming, so a space after a comma stays part of the next word.
            _sentiWords = Resources.Load<TextAsset>("Json/SentiWords").ToString().Split(',');
        }


        /// <summary>
        /// 检测输入内容是否含有敏感词
        /// </summary>
        /// <param name="inputField">The input field.</param>
        public static void CheckSentiWord(InputField inputField) {
            string inputStr = inputField.text;
            // Each word that is found is replaced everywhere by as many asterisks as it has
            // characters, e.g. "bad" in "so bad" gives "so ***". The field text is rewritten after
            // each match.
            foreach (string word in _sentiWords) {
                if (!inputStr.Contains(word)) {
                    continue;
                }

                string replace = "";
                for (int i = 0; i < word.Length; ++i) {
                    replace += "*";
                }

                inputStr = inputStr.Replace(word, replace);
                inputField.text = inputStr;
            }
        }

        #region 文本长度

        /// <summary>
        /// Determines whether the specified c is chinese.
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns><c>true</c> if the specified c is chinese; otherwise, <c>false</c>.</returns>
        private static bool isChinese(char c) {
            // Characters from U+4E00 to U+9FA5 count as Chinese; all others do not, including
            // full-width punctuation.
            return c >= 0x4e00 && c <= 0x9fa5;
        }

        /// <summary>
        /// 获取指定字符长度
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns>System.Int32.</returns>
        public static int GetTextLen(string str) {
            int lenTotal = 0;
            char[] chars = str?.ToCharArray();
            // A null string gives 0; otherwise, for example, "ab中" gives 1 + 1 + 2 = 4.
            if (str != null) {

                for (int i = 0; i < chars.Length; ++i) {
                    lenTotal += isChinese(chars[i]) ? 2 : 1;
                }
            }

            return lenTotal;
        }
        #endregion

        #region debug工具
        /// <summary>
        /// 输出当前调用堆栈
        /// </summary>
        public static void Dump(object obj) {
            Debug.Log(new StackTrace().ToString());
        }
        public static void Dump<TK, TV>(Dictionary<TK, TV> dic) {
            foreach (KeyValuePair<TK, TV> kv in dic) {
                Debug.Log(kv.Key);
                Debug.Log(kv.Value);
            }
        }
        public static void Dump<T>(List<T> list) {
            foreach (T item in list) {
                Debug.Log(item);
            }
        }
        #endregion
    }
}
