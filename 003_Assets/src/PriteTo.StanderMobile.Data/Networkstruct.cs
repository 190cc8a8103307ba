using System.Collections.Generic;
using UnityEngine;

namespace PriteTo.StanderMobile.Data {
    /// <summary>
    /// 响应码 业务返回的响应码的常量列表
    /// </summary>
    public class ResponseCode
    {
        /// <summary>
        /// CMS 服务 响应码
        /// </summary>
        public const string CMSSuccess = "1000";

        ///<summary>
        ///VSP 认证服务  响应码
        ///</summary>
        public const string VSPSuccess = "000000000";

        ///<summary>
        ///鉴权错误需要重新初始化
        ///</summary>
        public const string VSPErrSession = "125023001";
    }
    /// <summary>
    /// 角标信息
    /// </summary>
    public class CornerInfo    
    {
        /// <summary>
        /// 角标ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 角标名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 角标图片的显示地址
        /// </summary>
        public string storagePath { get; set; }
        /// <summary>
        /// 角标相对父级div位置：lt-左上 rt-右上 lb-左下 rb-右下
        /// </summary>
        public int position { get; set; }
    }

    /// <summary>
    /// 新闻 图文描述参数
    /// </summary>
    public class Items   {

        /// <summary>
        /// 剧集 2集/8分钟  ||| 单个影片 0分钟
        /// </summary>
        public string cn_name { get; set; }
        /// <summary>
        /// 海报1 横屏
        /// </summary>
        public string poster_home_path { get; set; }

        /// <summary>
        /// 海报2 竖屏
        /// </summary>
        public string poster_list_path { get; set; }

        /// <summary>
        /// 海报3
        /// </summary>
        public string poster_detail_path { get; set; }
        /// <summary>
        /// 媒资包大小
        /// </summary>
        public string package_size {get;set;}
        /// <summary>
        /// 媒资编码
        /// </summary>
        public string contentNumber {get;set;}

        /// <summary>
        /// 媒体资源类型
        /// </summary>
        public int contentType { get; set; }

        /// <summary>
        /// 栏目分类
        /// </summary>
        public int category { get; set; }
        /// <summary>
        /// 视频、图片、文件的url
        /// </summary>
        public string storage_path { get; set; }

        /// <summary>
        /// 预览片  8X8 视频的访问地址
        /// </summary>
        public string broadcast8_address { get; set; }
        /// <summary>
        /// 预览片  4X4 视频的访问地址
        /// </summary>
        public string broadcast4_address { get; set; }
        /// <summary>
        /// 预览片  2X2 视频的访问地址
        /// </summary>
        public string broadcast2_address { get; set; }

        /// <summary>
        /// 主媒资文件时长
        /// </summary>
        public string duration { get; set; }
        public string videoType { get; set; }

        /// <summary>
        /// 角标信息
        /// </summary>
        public CornerInfo cornerInfo { get; set; }
    }

    public class HotItme   {
        /// <summary>
        /// 栏目名
        /// </summary>
        public string nameStr { get; set; }

        /// <summary>
        /// 资源内容
        /// </summary>
        public List<Items> items { get; set; }
    }

    public class SuggestItme   {

        public string nameStr { get; set; }
        public List<Items> items { get; set; }
    }

    public class NewItme  {

        public string nameStr { get; set; }
        public List<Items> items { get; set; }
    }

    public class OterItme  {

        public string nameStr { get; set; }
        public List<Items> items { get; set; }

    }

    public class Data  {

        public string pageItem { get; set; }

        public HotItme hotItme { get; set; }

        public SuggestItme suggestItme { get; set; }

        public NewItme newItme { get; set; }

        public List<OterItme> oterItme { get; set; }
    }
   

    /// <summary>
    /// 获取EPG 第一个界面的响应返回结果，
    /// 注意不是 指 影视剧的第一集，有点含义重复
    /// </summary>
    public class EPGFirstPageResponse  {

        /// <summary>
        /// 返回码  1000为成功
        /// </summary>
        public int code { get; set; }
        /// <summary>
        /// 业务信息成功失败等信息
        /// </summary>
        public string msg { get; set; }
        
        /// <summary>
        /// 返回数据
        /// </summary>
        public Data data { get; set; }



    }

    /// <summary>
    /// 资源请求响应结构体
    /// </summary>
    public class EPGCatagoryResponse {

        public string msg;
        public string code;
        /// <summary>
        /// 注意这里有差别 无名称 
        /// </summary>
        public EPGCatagoryDataNote[] data;
    }

    /// <summary>
    /// 就是EPG的节点栏目服务提供的栏目列表数据
    /// </summary>
    public class EPGCatagoryDataNote {
        /// <summary>
        /// id
        /// </summary>
        public int id;
        /// <summary>
        /// 栏目名称
        /// </summary>
        public string name;
        /// <summary>
        /// 栏目类型
        /// </summary>
        public int columnType;
        /// <summary>
        /// 栏目标签
        /// </summary>
        public string columnTag;
        /// <summary>
        /// 栏目名称
        /// </summary>
        public string columnName;
        /// <summary>
        /// 栏目编码
        /// </summary>
        public int columnId;
        /// <summary>
        /// 标识栏目是否首页直接展示
        /// </summary>
        public int display;
        /// <summary>
        /// 状态 0 正常 1 停用 2 屏蔽
        /// </summary>
        public int status;
        /// <summary>
        /// 父栏目编码，一级栏目父栏目编码为-1
        /// </summary>
        public int parent;
        /// <summary>
        /// （只限一级栏目时）在EPG上的入口影片ID
        /// </summary>
        public int filmId;
        /// <summary>
        /// 父级栏目ID
        /// </summary>
        public int parentId;
        /// <summary>
        /// 海报资源地址
        /// </summary>
        public string posterPath;
        /// <summary>
        /// 当前节点的子栏目，目前用不到
        /// </summary>
        public EPGCatagoryDataNote[] child;
    }

    /// <summary>
    /// 栏目详情请求响应结构体
    /// </summary>
    public class EPGCatagoryContentsResponse {
        public string msg;
        public string code;
        /// <summary>
        /// 栏目数据
        /// </summary>
        public EPGCatagoryContentsData[] data;
        /// <summary>
        /// 分页信息
        /// </summary>
        public EPGContentsPageTable pageable;
    }
    /// <summary>
    /// 栏目数据顶对象 - 展示信息映射用
    /// </summary>
    public class EPGCatagoryContentsData  {

        /// <summary>
        /// 资源记录ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 栏目ID
        /// </summary>
        public int columnId { get; set; }
        /// <summary>
        /// 媒资编码
        /// </summary>
        public string contentNumber { get; set; }
        /// <summary>
        /// 内容名称
        /// </summary>
        public string contentName { get; set; }
        /// <summary>
        /// 横海报
        /// </summary>
        public string posterHomePath { get; set; }
        /// <summary>
        /// 竖海报
        /// </summary>
        public string posterListPath { get; set; }
        /// <summary>
        /// 海报
        /// </summary>
        public string posterDetailPath { get; set; }
        /// <summary>
        /// 内容类型
        /// </summary>
        public int contentType { get; set; }
        /// <summary>
        /// 资源分类
        /// </summary>
        public int category { get; set; }
        /// <summary>
        /// 媒资创建时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 媒资更新时间
        /// </summary>
        public string updateTime { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public string sort { get; set; }
        /// <summary>
        /// 媒资状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 媒资简介
        /// </summary>
        public string brief { get; set; }
        /// <summary>
        /// 直播时间
        /// </summary>
        public string liveTime { get; set; }
        /// <summary>
        /// 媒资时长
        /// </summary>
        public string duration { get; set; }
        /// <summary>
        /// 内容类型
        /// 所属栏目类型  当前页的栏目类型  1-竖海报  2-横海报
        /// </summary>
        public string columnType { get; set; }
        /// <summary>
        /// 角标
        /// </summary>
        public CornerInfo cornerInfo { get; set; }
    }

    /// <summary>
    /// 文件数组结构
    /// </summary>
    public class SeriesVideo
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string id;
        /// <summary>
        /// 资源编码
        /// </summary>
        public string contentNumber;
        /// <summary>
        /// 层级名称
        /// </summary>
        public string levelName;
        /// <summary>
        /// 剧集ID
        /// </summary>
        public string dramaSeriesId;
        /// <summary>
        /// 层级类型
        /// </summary>
        public string levelType;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 排序
        /// </summary>
        public string sort;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime;

        //------------选择主剧集文件会多出来下面两个，目前用不到-------
        /// <summary>
        /// 子节点
        /// </summary>
        public List<SeriesVideo> children;
        /// <summary>
        /// 是否首集
        /// </summary>
        public string isFirst;

    }
    public class EPGContentCornerInfo  
    {
        /// <summary>
        /// 角标ID
        /// </summary>
        public int id ;
        /// <summary>
        /// 角标名称
        /// </summary>
        public string name;
        /// <summary>
        /// 角标图片的显示地址
        /// </summary>
        public string storagePath;
        /// <summary>
        /// 角标相对父级div位置：lt-左上 rt-右上 lb-左下 rb-右下
        /// </summary>
        public string position ;
    }


    /// <summary>
    /// EPG 一个界面中的资源分页信息，一页应该是得展示 4 个资源，此处作用不明
    /// </summary>
    public class EPGContentsPageTable
    {

        /// <summary>
        /// 共有多少条数据
        /// </summary>
        public int total { get; set; }

        /// <summary>
        /// 每一页有多少条
        /// </summary>
        public int size { get; set; }

        /// <summary>
        /// 多少页
        /// </summary>
        public int pages { get; set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int current { get; set; }
    }



    /// <summary>
    /// EPG 每次请求播控平台栏目内容，返回的内容里面包含有多少页的分页信息 一页最大允许返回4条
    /// 但是实际上，由于栏目里面会区分 正常影片 和 预览片 ，
    /// 正常影片如下 1 2 3 4 5正常影片1 正常影片2 预览片1 预览片2
    /// 资源标记 type=1为正常影片 ， 3 为预览片
    /// 预览片和正常影片可能会出现在一个页面，也有可能出现在第二个页面，为了解决这种情况每次请求影片时，我会向服务器请求5条数据
    /// 区分 预览片和正常影片 然后分别展示 ，要是剔除预览片后 只有一个影片的情况，则要显示第二个页面的对应条数据，展示在该页面
    /// 数据暂时缓存一下，以解决，请求时，出现重复问题
    /// </summary>
    public class EPGVedioHistoryTable
    {

        /// <summary>
        /// 共有多少条数据
        /// </summary>
        public int total { get; set; }        
        
        /// <summary>
        /// 每一页有多少条
        /// </summary>
        public int size { get; set; }

        /// <summary>
        /// 多少页
        /// </summary>
        public int pages { get; set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int current { get; set; }
    }

    /// <summary>
    /// EPG 查询播放记录 响应类 
    /// </summary>
    public class EPGRecodeResponse
    {
        /// <summary>
        /// 响应信息
        /// </summary>
        public string msg;
        /// <summary>
        /// 响应码
        /// </summary>
        public string code;
        /// <summary>
        /// 已经播放到多少毫秒啦，服务器记录
        /// </summary>
        public long data;
    }

    /// <summary>
    /// EPG 查询播放记录 返回数据
    /// </summary>
    public class EPGRecodeData
    {
        public long msg;
    }

    /// <summary>
    /// EPG 媒资查询返回的响应类
    /// </summary>
    public class EPGCatagoryContentDetailsResponse
    {
        /// <summary>
        /// 响应信息
        /// </summary>
        public string msg;
        /// <summary>
        /// 响应码
        /// </summary>
        public string code;
        /// <summary>
        /// 返回的详情数据
        /// </summary>
        public EPGContentsDetailsData data;
    }

}
