/*
 * Holds a fixed pool of Chinese tip lines, thanks for support and programmer jokes, and hands out
 * one at random through Desc.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 提示语信息
/// </summary>
public static class TipsInfo
{
    /// <summary>
    /// The list is public and mutable, so other code may add or remove lines; Desc needs at least
    /// one entry.
    /// </summary>
    public static List<string> Tips = new List<string> { "谢谢你的每一次支持",
                                                         "你多玩一分钟就是多支持我们一分钟",
                                                         "你多看一条广告就是多支持我们一次",
                                                         "你的下载就是对我们的支持",
                                                         "你的每次打开就是再一次支持",
                                                         "你就是我们的上帝",
                                                         "我们就是独立的程序猿",
                                                         "程序猿最讨厌康熙的哪个儿子？",
                                                         "程序猿最讨厌胤禩。因为他是八阿哥（bug",
                                                         "面试官问：你毕业才两年，这三年工作经验是怎么来的？ 程序员答：加班。",
                                                         "世界上最远的距离，是我在if里你在else里，虽然经常一起出现，但却永不结伴执行。",
                                                         "前端工程师说，我去交友网站找女朋友去了。朋友问，找到了么？工程师说，找到了他们页面的一个bug。",
                                                         "程序员最讨厌的四件事：写注释、写文档、别人不写注释、别人不写文档……",
                                                         "我发现这个开发团队有毒",
                                                         "老张，你老啦！",
                                                         "阿明，你真牛！",
                                                         "小伙子，去哪了！",
                                                         "人生啊，猿生啊！",
                                                         "上帝啊，你可以点一下广告吗！",};
    public static string Desc
    {
        get
        {
            // The int overload of Random.Range excludes its upper bound, so with the 19 entries
            // here the index runs 0 to 18. On an empty list, Range(0, 0) returns 0 and the indexer
            // throws.
            return Tips[UnityEngine.Random.Range(0, Tips.Count)];
        }
    }


}
