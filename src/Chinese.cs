/*
 * Builds random Chinese names from two fixed lists, which the static constructor fills before the
 * first GetName call.
 */
using System.Collections.Generic;

namespace TaltaNex{
    /// <summary>
    /// 随机中文名：姓加名，或只有名。
    /// </summary>
    public static class Chinese
    {
        static private List<string> surnames;
        static private List<string> names;

        //withSurname为true时带姓
        public static string GetName(bool withSurname)
        {
            // Random.Range with int arguments excludes the upper bound, so with 40 names the index
            // runs from 0 to 39.
            string name = names[UnityEngine.Random.Range(0, names.Count)];
            // The surname is joined to the name with no separator, for example 王 followed by 子轩.
            return withSurname ? surnames[UnityEngine.Random.Range(0, surnames.Count)] + name : name;
        }

        static Chinese()
        {
                surnames = new List<string>(){
                    "王","李","张","刘","陈","杨","黄","赵","吴","周","徐","孙","马","朱","胡","郭","何","高","林","罗",
                    "郑","梁","谢","宋","唐","许","韩","冯","邓","曹","彭","曾","肖","田","董","袁","潘","于","蒋","蔡"
                };
                names = new List<string>(){
                    "伟","芳","娜","敏","静","丽","强","磊","军","洋","勇","艳","杰","娟","涛","明","超","秀英","霞","平",
                    "刚","桂英","子轩","浩然","梓涵","一诺","欣怡","宇航","思远","雨桐","俊杰","佳怡","晨曦","嘉怡","博文","诗涵","天佑","若曦","志强","文静"
                };
        }
    }
}
