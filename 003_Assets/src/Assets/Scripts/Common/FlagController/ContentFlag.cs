/*
 * Shows one badge on a content tile. Each public setFlagBy method turns a different response model
 * into the same set of booleans plus live state, video type and resolution, then calls setFlag.
 * setFlag hides every child and turns on one named group in a fixed priority. Text badges go
 * through SetLengthAdaptStr, which sizes a background pill to the label. Labels are built by
 * getFlagStr or GetVideoFlagString, using getResolution, Is3dVideo and IsVideo360.
 */
using Model.Response;
using UI.VideoList.NewList;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class ContentFlag : MonoBehaviour
{
    /**
     * 设置标签
     */
    public void setFlagByTopicItem(GetTopicContentsListResponse.TopicItem bean)
    {
        // Every field is read through ?., so a null bean yields all-false flags and null values.
        // `packages?.Count > 0` is false when packages is null, because a lifted comparison with
        // null is false. game_type 1 maps to 3DOF and 2 to 6DOF.
        var isVip = bean?.packages?.Count > 0;
        var isLive = bean?.live_state != null;
        var isVideo = bean?.video_type != null;
        var isApp = bean?.app_type != null;
        var isGame3Dof = bean?.game_type == 1;
        var isGame6Dof = bean?.game_type == 2;
        setFlag(isVip, isLive, isVideo, isApp, isGame3Dof, isGame6Dof, bean?.live_state, bean?.video_type,
            bean?.origin_resolution_ratio, false);
    }

    /// <summary>
    /// Video details always take the video branch with no live state, so the badge depends on
    /// video_type and origin_resolution_ratio, or becomes the VIP text when packages is non-empty.
    /// </summary>
    public void setFlagByViedoFlag(GetVideoDetailResult.BodyBean videoDetail)
    {
        var isVip = videoDetail?.packages?.Count > 0;
        var isLive = false;
        var isVideo = true;
        var isApp = false;
        var isGame3Dof = false;
        var isGame6Dof = false;
        setFlag(isVip, isLive, isVideo, isApp, isGame3Dof, isGame6Dof, null, videoDetail?.video_type,
            videoDetail?.origin_resolution_ratio, false);
    }

    /// <summary>
    /// Only isApp is set, and setFlag has no app branch. Without packages every flag stays hidden;
    /// with packages the badge reads just "VIP".
    /// </summary>
    public void setFlagByAppDetail(AppInfo appDetail)
    {
        var isVip = appDetail?.packages?.Count > 0;
        var isLive = false;
        var isVideo = false;
        var isApp = true;
        var isGame3Dof = false;
        var isGame6Dof = false;
        setFlag(isVip, isLive, isVideo, isApp, isGame3Dof, isGame6Dof, null, null, null, false);
    }

    /// <summary>
    /// state picks which live child is shown when the item is not VIP, or the status text after
    /// "VIP·" when it is.
    /// </summary>
    public void setFlagByLiveDetail(LiveResourceResponse.LiveResource liveDetail)
    {
        var isVip = liveDetail?.packages?.Count > 0;
        var isLive = true;
        var isVideo = false;
        var isApp = false;
        var isGame3Dof = false;
        var isGame6Dof = false;
        setFlag(isVip, isLive, isVideo, isApp, isGame3Dof, isGame6Dof, liveDetail.state, null, null, false);
    }

    /// <summary>
    /// content_type, not game_type, picks the DOF label: 1 gives 3DOF and 2 gives 6DOF. Any other
    /// value shows no game badge, and "VIP" alone if packages exist.
    /// </summary>
    public void setFlagByGameItem(GetGameResponse.GameItem gameItem)
    {
        var isVip = gameItem?.packages?.Count > 0;
        var isLive = false;
        var isVideo = false;
        var isApp = false;
        var isGame3Dof = gameItem.content_type == 1;
        var isGame6Dof = gameItem.content_type == 2;
        setFlag(isVip, isLive, isVideo, isApp, isGame3Dof, isGame6Dof, null, null, null, false);
    }

    public void setFlagByRecommendItem(ChannelResource resource)
    {
        // A null resource returns before setFlag, so whatever badge was shown before stays
        // visible.
        if (resource == null)
        {
            return;
        }

        var isVip = resource.extra_properties?.packages?.Count > 0 ? true : false;
        var isLive = false;
        var isVideo = false;
        var isApp = false;
        var isGame3Dof = false;
        var isGame6Dof = false;
        var isTopic = false;

        // Types 15 and 16 both mark a topic. A null type becomes 0 through GetValueOrDefault and
        // is not a topic. In setFlag a topic wins over VIP.
        if (resource.type.GetValueOrDefault().Equals(15))
        {
            isTopic = true;
        }

        if (resource.type.GetValueOrDefault().Equals(16))
        {
            isTopic = true;
        }

        setFlag(isVip, isLive, isVideo, isApp, isGame3Dof, isGame6Dof, null, null, null, isTopic);
    }

    /// <summary>
    /// Hides every child of this object, then shows exactly one group in this order: topic, VIP,
    /// live, video, then 3DOF/6DOF game. Groups are found by child name (TopicFlag, VipFlag,
    /// LiveFlag, VideoFlag), so renaming them in the prefab makes Find return null.
    /// </summary>
    private void setFlag(bool isVip, bool isLive, bool isVideo, bool isApp, bool isGame3Dof, bool isGame6Dof,
        int? live_state, int? video_type, string origin_resolution_ratio, bool isTopic)
    {
        hideAllChildFlag(transform);
        if (isTopic)
        {
            transform.Find("TopicFlag").gameObject.SetActive(true);
            transform.Find("TopicFlag/topic").gameObject.SetActive(true);
            return;
        }

        if (isVip)
        {
            var showPart = transform.Find("VipFlag");
            showPart.gameObject.SetActive(true);
            // The group's own children are hidden as well, so only the Default child that
            // SetLengthAdaptStr re-enables stays visible.
            hideAllChildFlag(showPart);
            var str = getFlagStr(isVip, isLive, isVideo, isApp, isGame3Dof, isGame6Dof, live_state, video_type,
                origin_resolution_ratio);
            SetLengthAdaptStr(str, "VipFlag");
        }
        else if (isLive)
        {
            var showPart = transform.Find("LiveFlag");
            showPart.gameObject.SetActive(true);
            hideAllChildFlag(showPart);
            // live_state picks one of four named children. A null or out-of-range state leaves
            // LiveFlag active with no child shown.
            switch (live_state)
            {
                case 0: //   直播未开始0,
                    showPart.Find("jijiangkaishi").gameObject.SetActive(true);
                    break;
                case 1: //  直播中1,
                    showPart.Find("zhibozhong").gameObject.SetActive(true);
                    break;
                case 2: //  直播已结束2,
                    showPart.Find("yijieshu").gameObject.SetActive(true);
                    break;
                case 3: // 回放3
                    showPart.Find("huifang").gameObject.SetActive(true);
                    break;
            }
        }
        else if (isVideo)
        {
            var showPart = transform.Find("VideoFlag");
            showPart.gameObject.SetActive(true);
            hideAllChildFlag(showPart);
            // For example, video_type 2 with ratio "7k" gives "3D·8K", and video_type 0 with no
            // ratio gives "全景".
            var str = GetVideoFlagString(video_type, origin_resolution_ratio);
            SetLengthAdaptStr(str, "VideoFlag");
        }
        else if (isGame3Dof | isGame6Dof)
        {
            // Games reuse the VideoFlag group and its Default text instead of a group of their
            // own.
            var showPart = transform.Find("VideoFlag");
            showPart.gameObject.SetActive(true);
            hideAllChildFlag(showPart);
            var gameFlag = isGame3Dof ? "3DOF" : "6DOF";
            SetLengthAdaptStr(gameFlag, "VideoFlag");
        }
    }

    /// <summary>
    /// Writes str into &lt;flag&gt;/Default/Text and measures its preferredWidth. It passes
    /// width+18 to SetViewW on the Default background and the bare width to the Text. For example,
    /// a label 40 units wide makes a background 58 units wide.
    /// </summary>
    private void SetLengthAdaptStr(string str, string flag)
    {
        var defaultR = transform.Find(flag + "/Default");
        var t = defaultR.Find("Text").GetComponent<Text>();
        t.text = str;
        var length = t.preferredWidth;
        defaultR.SetViewW(length + 18);
        t.transform.SetViewW(length);
        // A null or empty str measures 0 wide, so the whole Default pill is hidden instead of
        // showing an empty background.
        if (length > 0)
        {
            defaultR.gameObject.SetActive(true);
        }
        else
        {
            defaultR.gameObject.SetActive(false);
        }

        t.text = str;
    }

    /// <summary>
    /// Builds the VIP text, which always starts with "VIP" and may add a middle-dot suffix for live
    /// status, video kind or DOF. It returns null when isVip is false, but setFlag only calls it
    /// for VIP items. For example, a VIP live item with state 1 gives "VIP·" plus
    /// LiveItemFlag.GetStatusStr(1).
    /// </summary>
    private string getFlagStr(bool isVip, bool isLive, bool isVideo, bool isApp, bool isGame3Dof, bool isGame6Dof,
        int? live_state, int? video_type, string origin_resolution_ratio)
    {
        string str = null;
        if (isVip)
        {
            str = "VIP";
            if (isLive)
            {
                str = str + "·" + LiveItemFlag.GetStatusStr(live_state);
            }
            else if (isVideo)
            {
                // GetVideoVipFlagString brings its own leading middle dot, or returns "", which
                // leaves the text as "VIP".
                str += GetVideoVipFlagString(video_type, origin_resolution_ratio);
            }
            else if (isGame3Dof | isGame6Dof)
            {
                str = str + "·" + (isGame3Dof ? "3DOF" : "6DOF");
            }
        }

        return str;
    }

    private void hideAllChildFlag(Transform p)
    {
        for (int i = 0; i < p.childCount; i++)
        {
            p.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Gives at most one suffix, checked in the order 3D, resolution, 全景. For example, type 2 with
    /// "8K" gives "·3D" and drops the resolution, and type 1 with no ratio gives "".
    /// </summary>
    private static string GetVideoVipFlagString(int? video_type, string origin_resolution_ratio)
    {
        if (Is3dVideo(video_type))
        {
            return "·3D";
        }

        var resolution = getResolution(origin_resolution_ratio);
        if (resolution != null)
        {
            return "·" + resolution;
        }

        if (IsVideo360(video_type))
        {
            return "·全景";
        }

        return "";
    }

    /// <summary>
    /// Unlike the VIP form, this can join two parts; flag counts the parts already added. 3D plus a
    /// resolution returns at once as "3D·8K", so all three never appear together. Other results: 3D
    /// plus 全景 gives "3D·全景", resolution plus 全景 gives "8K·全景", 全景 alone gives "全景", and no match
    /// returns null.
    /// </summary>
    private static string GetVideoFlagString(int? video_type, string origin_resolution_ratio)
    {
        var flag = 0;
        string str = null;
        if (Is3dVideo(video_type))
        {
            // str starts as null, and C# string concatenation treats null as empty, so this yields
            // "3D".
            str += "3D";
            flag++;
        }

        var resolution = getResolution(origin_resolution_ratio);
        if (resolution != null)
        {
            if (flag == 1)
            {
                str = str + "·" + resolution;
                return str;
            }
            else
            {
                str += resolution;
                flag++;
            }
        }

        if (IsVideo360(video_type))
        {
            if (flag == 1)
            {
                str += "·全景";
            }
            else
            {
                return "全景";
            }
        }

        return str;
    }

    /// <summary>
    /// Case-insensitive match that rounds odd K values up to the next even label: 5K→6K, 7K→8K,
    /// 9K→10K, 11K→12K. 6K, 8K, 10K and 12K are kept. Anything else, such as "4K" or "", returns
    /// null and adds no resolution part.
    /// </summary>
    private static string getResolution(string origin_resolution_ratio)
    {
        if (null == origin_resolution_ratio)
        {
            return null;
        }

        if (origin_resolution_ratio.ToUpper().Equals("5K"))
        {
            return "6K";
        }

        if (origin_resolution_ratio.ToUpper().Equals("6K"))
        {
            return "6K";
        }

        if (origin_resolution_ratio.ToUpper().Equals("7K"))
        {
            return "8K";
        }

        if (origin_resolution_ratio.ToUpper().Equals("8K"))
        {
            return "8K";
        }

        if (origin_resolution_ratio.ToUpper().Equals("9K"))
        {
            return "10K";
        }

        if (origin_resolution_ratio.ToUpper().Equals("10K"))
        {
            return "10K";
        }

        if (origin_resolution_ratio.ToUpper().Equals("11K"))
        {
            return "12K";
        }

        if (origin_resolution_ratio.ToUpper().Equals("12K"))
        {
            return "12K";
        }

        return null;
    }

    /// <summary>
    /// Types 2, 3, 5, 6, 7 and 8 count as 3D; 0, 1, 4, null and any other value do not.
    /// </summary>
    private static bool Is3dVideo(int? type)
    {
        if (type == null)
        {
            return false;
        }

        switch (type)
        {
            case 0: //  VIDEO(0,"视频"),
                return false;
            case 1: //  DOME_VIDEO(1,"dome视频"),
                return false;
            case 2: // LEFT_RIGHT_3D_VIDEO(2,"左右3d视频"),
                return true;
            case 3:
                return true;
            case 4: //   NONSTANDARD_PROGRESS_VIDEO(4,"非标视频"),
                return false;
            case 5: //   THREE_D_INTERCEPTION(5,"3D视频截取VR视频"),
                return true;
            case 6: //   THREE_D_AND_TWO_D(6,"2dOr3d混合"),
                return true;
            case 7: //   LEFT_RIGHT_180_3D_VIDEO(7,"3d上下合成视频"),
            case 8: //   UP_DOWN_180_3D_VIDEO(8,"3dvr上下合成视频"),
                return true;
        }

        return false;
    }

    /// <summary>
    /// Types 0, 4, 5, 6, 7 and 8 count as panoramic; 1, 2, 3, null and others do not. Types 5 to 8
    /// are therefore both 3D and panoramic.
    /// </summary>
    private static bool IsVideo360(int? type)
    {
        if (type == null)
        {
            return false;
        }

        switch (type)
        {
            case 0: //  VIDEO(0,"视频"),
                return true;
            case 1: //  DOME_VIDEO(1,"dome视频"),
                return false;
            case 2: // LEFT_RIGHT_3D_VIDEO(2,"左右3d视频"),
                return false;
            case 3:
                return false;
            case 4: //   NONSTANDARD_PROGRESS_VIDEO(4,"非标视频"),
                return true;
            case 5: //   THREE_D_INTERCEPTION(5,"3D视频截取VR视频"),
                return true;
            case 6: //   THREE_D_AND_TWO_D(6,"2dOr3d混合"),
                return true;
            case 7: //   LEFT_RIGHT_180_3D_VIDEO(7,"3d上下合成视频"),
            case 8: //   UP_DOWN_180_3D_VIDEO(8,"3dvr上下合成视频"),
                return true;
        }

        return false;
    }
}
