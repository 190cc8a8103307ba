/*
 * Builds endpoint URLs from the single SERVER_URL base and parses query strings. Methods build
 * their URLs from the arguments on each call, while the static readonly fields are formed once
 * when the class initializes. GetQueryString splits a query into a case-insensitive
 * NameValueCollection and URL-decodes keys and values by default. queryUrlParamFromUrlAndKey
 * chains Uri and GetQueryString to pull one value out of a full URL.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Network
{
    public static class UrlConstants
    {
        /// <summary>
        /// Base for every URL in this class and in ResourceDataSource.
        /// </summary>
        internal const string SERVER_URL = "https://vr-portal.example";

        #region 第一版商用接口

        public static string GetTopicContentsUrl(string id, int page, int pageSize)
        {
            return
                $"{SERVER_URL}/customer-consumer/v1/m/topics/{id}/contents?page_num={page}&page_size={pageSize}";
        }

        public static string GetTopicRecommendContentsUrl(string id)
        {
            return $"{SERVER_URL}/customer-consumer/v1/m/topics/contents/recommend?content_id={id}";
        }
        

        public static string GetSearchContentsUrl(int page, int pageSize,string keyword)
        {
            return $"{SERVER_URL}/customer-consumer/v1/m/contents?keyword={keyword}&page_num={page}&page_size={pageSize}";
        }

        public static string GetResourcesTypeUrl(string id)
        {
            return $"{SERVER_URL}/customer-consumer/v1/content_catalogs/{id}/root";
        }

        #endregion

        #region 专区

        public static readonly string GetMainRecommendationsUrl =
            $"{SERVER_URL}/customer-consumer/v1/m/machine_recommendations";

        public static readonly string GetTopicListUrl = $"{SERVER_URL}/customer-consumer/v1/m/topics";

        #endregion

        #region 应用更新

        public static string GetAppUpdateUrl()
        {
            return $"{SERVER_URL}/customer-consumer/v1/machine_versions/latest";
        }

        #endregion

        #region 登陆

        public static readonly string GetUserInfoUrl = $"{SERVER_URL}/customer-consumer/v2/users";

        #endregion

        #region 收藏

        public static readonly string CollectionUrl =
            $"{SERVER_URL}/customer-consumer/v1/user_favorites";

        public static string GetUserStoresUrl(int page, int pageSize)
        {
            return
                $"{SERVER_URL}/customer-consumer/v1/m/user_favorites?page_num={page}&page_size={pageSize}";
        }

        #endregion

        #region 历史记录

        public static string GetUserViewsUrl(int page, int pageSize)
        {
            // TokenManager.GetUserInfo() is read on every call. If it or its id is null,
            // interpolation writes nothing, so the URL ends in "&create_by=".
            return
                $"{SERVER_URL}/customer-consumer/v1/m/user_views?page_num={page}&page_size={pageSize}&create_by={TokenManager.GetUserInfo()?.id}";
        }

        #endregion

        #region 更新资源标识

        /// <summary>
        /// 获取频道或者二级菜单下面的所有子资源信息
        /// </summary>
        public static string GetRootPageId(string id)
        {
            return $"{SERVER_URL}/customer-consumer/v1/m/marketing/resources/root_resources?resourceContent=" + id;
        }

        public static string queryUrlParamFromUrlAndKey(string url, string key)
        {
            // new Uri needs an absolute URL and throws on null or malformed input. uri.Query keeps
            // its leading '?', and a key that is not found returns null.
            Uri uri = new Uri(url);
            return GetQueryString(uri.Query)[key];
        }
        
        public static NameValueCollection GetQueryString(string queryString)
        {
            return GetQueryString(queryString, null);
        }
 
        public static NameValueCollection GetQueryString(string queryString, Encoding encoding, bool isEncoded = true)
        {
            // Strips every '?' character, which removes the leading one that Uri.Query carries.
            queryString = queryString.Replace("?", "");
            // OrdinalIgnoreCase makes "ID" and "id" the same key. Setting through the indexer
            // replaces any earlier value, so the last duplicate wins.
            NameValueCollection result = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(queryString))
            {
                int count = queryString.Length;
                // Each outer pass parses one segment. The inner loop leaves i on the '&' or at the
                // end, and the for increment then steps past that '&'.
                for (int i = 0; i < count; i++)
                {
                    int startIndex = i;
                    int index = -1;
                    while (i < count)
                    {
                        char item = queryString[i];
                        if (item == '=')
                        {
                            // Only the first '=' splits a segment, so "a=b=c" gives key a and
                            // value b=c.
                            if (index < 0)
                            {
                                index = i;
                            }
                        }
                        else if (item == '&')
                        {
                            break;
                        }
                        i++;
                    }

                    string key = null;
                    string value = null;
                    if (index >= 0)
                    {
                        // For "a=1&b=2" (count 7), the first pass has start 0 and index 1 and
                        // stops at i 3, giving key a and value Substring(2, 1) = "1". The second
                        // pass has start 4 and index 5 and ends at i 7, giving b and 2.
                        key = queryString.Substring(startIndex, index - startIndex);
                        value = queryString.Substring(index + 1, (i - index) - 1);
                    }
                    else
                    {
                        // With no '=', the whole segment becomes the key and value stays null. An
                        // empty segment from "&&" gives an empty key.
                        key = queryString.Substring(startIndex, i - startIndex);
                    }
                    if (isEncoded)
                    {
                        result[MyUrlDeCode(key, encoding)] = MyUrlDeCode(value, encoding);
                    }
                    else
                    {
                        result[key] = value;
                    }
                    // Runs when the segment just parsed ended on the final character and that
                    // character is '&'. It then sets that segment's undecoded key to an empty
                    // string.
                    if ((i == (count - 1)) && (queryString[i] == '&'))
                    {
                        result[key] = string.Empty;
                    }
                }
            }
            return result;
        }

        public static string MyUrlDeCode(string str, Encoding encoding)
        {
            // HttpUtility.UrlDecode turns '+' into a space and decodes %XX escapes as UTF-8. A
            // null str returns null, so keys without '=' stay mapped to null.
            return HttpUtility.UrlDecode(str,Encoding.UTF8);
        }

        #endregion
    }
}
