using UnityEngine;
using LitJson;

namespace PriteTo.StanderMobile.Data
{
	public class UserLoginLogoutInfo
	{
		public string type;                //数据上报类型：01登录  02登出
		public string currTime;             //数据记录当前时间
		public string bussinessFlowNumber;  //唯一流水号
		public string userId;               //使用人user id
		public string terminalMac;          //Mac地址               例如 00-1A-2B-3C-4A-5E
		public string loginTime;            //登录时间
		public string logoutTime;           //登出时间
		public int useTime;                 //使用时长
		public string loginIp;              //登录时的IP
		public string deviceId;             //设备唯一表示符
		public string deviceModel;          //设备型号
		public string belongDomain;         //头显设备所属域
	}

	public class OrderSyncData
	{
		private string orderBo;             //订单主键
		private string tradeNo;             //商户订单号
		private int pay;                    //是否付费（1是，0否）
		private string amount;              //订单金额（单位分）
		private string thirdProductCode;    //中台关联的产品唯一编码
		private string orderSource;         //订单来源   ANDROID PC_EMUI
		private string buySource;           //订单渠道
		private string paySuccessTime;      //订单支付时间
		private string payStatus;           //订单状态（"NOTPAY"未支付，"WAIT_BUYER_PAY"待支付, "REVERSED"已撤销,"CLOSED"已关闭, "SUCCESS"已支付, "CANCEL"待取消, "RIFUND_SUCCESS"已退款,  "FINISH"已完成）
		private string orderFlag;            //充值区分（视频充值选择VIDEO，头显充值选择HEADSET，登录前充值LOGIN）
        private string startTime;           //订单创建时间(yyyy-MM-dd HH:mm:ss)
        private string endTime;             //更新时间(yyyy-MM-dd HH:mm:ss)
    
	}
    
}
