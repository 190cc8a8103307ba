/*
 * Models products, orders, content-to-product links and play authorization results for paid
 * content. AllProductGroup, OrderList, ContentRelateProductList and PlayAuthenticate each wrap an
 * int code and msg around a list of records, and OrderList adds Pageable. Each record uses a
 * different price type. ProductData uses double, ContentRelateProduteData uses int, and
 * PlayAuthenticateData uses string. OrderData has a float amount with int orginalAmount and
 * discountAmount. Moving a price between these records therefore needs conversion. Nothing here
 * computes prices or checks discount windows.
 */
using System;
using System.Collections.Generic;


namespace PriteTo.StanderMobile.Data
{
    /// <summary>
    /// A sellable product with its type, period, pricing, discount window and policy; its discount
    /// times are DateTime values, while OrderData keeps its discount times as strings.
    /// </summary>
    public class ProductData
    {
       

        public ProductData()
        { 
        }

        public int id { get; set; }
        public int productId { get; set; }
        public string name { get; set; }
        public string alias { get; set; }
        public int type { get; set; }
        public string typeName { get; set; }
        /// <summary>
        /// originalPrice and discountPrice are doubles; nothing here picks one over the other or
        /// checks whether the current time falls inside the discount window.
        /// </summary>
        public double originalPrice { get; set; }
        public double discountPrice { get; set; }
        public DateTime discountStartTime { get; set; }
        public DateTime discountEndTime { get; set; }
        public int periodType { get; set; }
        public string periodTypeName { get; set; }
        public int sort { get; set; }
        public string remark { get; set; }
        public DateTime createTime { get; set; }
        public DateTime updateTime { get; set; }
        public int productPolicyId { get; set; }
        public string productPolicyName { get; set; }
        public string thirdProductCode { get; set; }
        public string thirdProductInfo { get; set; }
        public string otherInfo { get; set; }
        public string memberType { get; set; }
    }

    public class AllProductGroup
    {
        public AllProductGroup()
        { 
        }
        public int code { get; set; }
        public List<ProductData> data { get; set; }
        public string msg { get; set; }
    } 
    /// <summary>
    /// Times such as paySuccessTime, serviceStartTime and serviceEndTime are strings, so comparing
    /// them with a DateTime needs parsing first.
    /// </summary>
    public class OrderData
    {
        public OrderData()
        { 
        }
        public int id { get; set; }
        public string userId { get; set; }
        public string orderNo { get; set; }
        public int payStatus { get; set; }
        public string payStatusName { get; set; }
        public int payWay { get; set; }
        public string payWayName { get; set; }
        /// <summary>
        /// amount is float while orginalAmount and discountAmount are int, so 9.9 fits amount but
        /// would lose its fraction if stored in the other two.
        /// </summary>
        public float amount { get; set; }
        public string paySuccessTime { get; set; }
        public int periodType { get; set; }
        public string periodName { get; set; }
        public int orginalAmount { get; set; }
        public int discountAmount { get; set; }
        public string discountStartTime { get; set; }
        public string discountEndTime { get; set; }
        public string serviceStartTime { get; set; }
        public string serviceEndTime { get; set; }
        public string contentNumber { get; set; }
        /// <summary>
        /// contentType is a string here, though the content and history records in these data types
        /// declare contentType as int.
        /// </summary>
        public string contentType { get; set; }
        public int category { get; set; }
        public string contentName { get; set; }
        public string posterHomePath { get; set; }
        public string posterListPath { get; set; }
        public string posterDetailPath { get; set; }
        public string duration { get; set; }
        public string createTime { get; set; }
        public int productType { get; set; }
        public string productTypeName { get; set; }
    }
    public class OrderList
    {
        public OrderList()
        { 
        }
        public string msg { get; set; }
        public int code { get; set; }
        public List<OrderData> data { get; set; }
        public Pageable pageable { get; set; }
    }
    /// <summary>
    /// Links one content item to one product with its policy and status; contentId is int here but
    /// string in PlayAuthenticateData.
    /// </summary>
    public class ContentRelateProduteData
    {
       
        public ContentRelateProduteData()
        { 
        }

        public int id { get; set; }
        public int contentId { get; set; }
        public string contentName { get; set; }
        public string posterHomePath { get; set; }
        public int category { get; set; }
        public string categoryName { get; set; }
        public int productId { get; set; }
        public string productName { get; set; }
        public int productType { get; set; }
        /// <summary>
        /// Prices are int here, so a fractional price cannot be held without scaling.
        /// </summary>
        public int originalPrice { get; set; }
        public int discountPrice { get; set; }
        public DateTime discountStartTime { get; set; }
        public DateTime discountEndTime { get; set; }
        public int periodType { get; set; }
        public int productStatus { get; set; }
        public int productPolicyId { get; set; }
        public string productPolicyName { get; set; }
        public DateTime createTime { get; set; }
        public DateTime updateTime { get; set; }
    }
    public class ContentRelateProductList
    {
        public ContentRelateProductList()
        { 
        }
        public int code { get; set; }
        public string msg { get; set; }
        public List<ContentRelateProduteData> data { get; set; }
    }
    /// <summary>
    /// Has the same members as ContentRelateProduteData plus thirdProductCode, thirdProductInfo,
    /// otherInfo and memberType, which ProductData also carries.
    /// </summary>
    public class PlayAuthenticateData
    {
        public PlayAuthenticateData()
        { 
        }
        public int id { get; set; }
        public string contentId { get; set; }
        public string contentName { get; set; }
        public string posterHomePath { get; set; }
        public int category { get; set; }
        public string categoryName { get; set; }
        public int productId { get; set; }
        public string productName { get; set; }
        public int productType { get; set; }
        /// <summary>
        /// Prices are strings here and need parsing before any arithmetic or comparison.
        /// </summary>
        public string originalPrice { get; set; }
        public string discountPrice { get; set; }
        public DateTime discountStartTime { get; set; }
        public DateTime discountEndTime { get; set; }
        public int periodType { get; set; }
        public int productStatus { get; set; }
        public int productPolicyId { get; set; }
        public string productPolicyName { get; set; }
        public DateTime createTime { get; set; }
        public DateTime updateTime { get; set; }
        public string thirdProductCode { get; set; }
        public string thirdProductInfo { get; set; }
        public string otherInfo { get; set; }
        public string memberType { get; set; }
    }
    public class PlayAuthenticate
    {
        public PlayAuthenticate()
        { 
        }
        public int code { get; set; }
        public string msg { get; set; }
        public List<PlayAuthenticateData> data { get; set; }
    }
}
