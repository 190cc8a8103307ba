/*
 * Decides whether the signed-in user holds any package that grants a piece of content. Also builds
 * the rich-text notice that names the required packages when the user holds none of them.
 */
using System.Collections.Generic;
using Model.Response;
using Network;

namespace UI.Main.Home
{
    public static class AuthUtils
    {
        /// <summary>
        /// Returns true when the user holds none of the required packages. An empty or null list
        /// means no restriction (false), and a user with no packages is blocked (true). A match
        /// uses EndsWith, so a user id "p10" satisfies a required id "10".
        /// </summary>
        public static bool CheckNoVipPermission(List<GetTopicContentsListResponse.Package> packages)
        {
            if (packages == null || packages.Count == 0)
            {
                return false;
            }

            var currentPackages = TokenManager.GetUserInfo()?.packages;
            if (currentPackages == null || currentPackages?.Count == 0)
            {
                return true;
            }

            foreach (var cPackage in currentPackages)
            {
                foreach (var package in packages)
                {
                    if (cPackage.id.EndsWith(package.id))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static string getNoVipInfo(string title, List<GetTopicContentsListResponse.Package> packages,
            bool isApk = false)
        {
            // Length of the fixed sentence without any package names; names are added until the
            // total would go past 125 characters.
            int titleLength = $"“{title}”是权益内容，请开通权益后{(isApk ? "体验" : "观看")}".Length;
            string pStr = "";
            var startLength = titleLength;
            foreach (var p in packages)
            {
                if (startLength + p.name.Length > 125)
                {
                    //这加上...
                    if (startLength <= titleLength)//没有加载一个包名，第一个就超过了三行
                    {
                        // If even the first name would overflow, no names and no ellipsis are
                        // shown.
                        break;
                    }

                    pStr += "…";
                    break;
                }
                
                //非第一个添加、标识
                pStr+="、";
                
                //添加包名
                pStr += "“" + p.name + "”";
                // Each name costs its length plus 3, for the separator and the two quote marks.
                startLength += p.name.Length + 3;
                
            }
            if (pStr.StartsWith("、"))
            {
                pStr=pStr.Substring(1);
            }

            return $"<color=#D775FF>“{title}”</color>是<color=#D775FF>{pStr}</color>权益内容，请开通权益后{(isApk ? "体验" : "观看")}";
        }
    }
}
