/*
 * Drives a phone-billing order flow as a per-frame state machine: a public Ready method records
 * its arguments and claims the state, Update sends the matching REST request, and OnCommonRequest
 * reads the reply. The membership order (0009) is one request. The on-demand voucher order chains
 * four requests, each started from the previous reply: 30005 returns the customer id, 30007
 * returns the order sequence, 30026 uses both, and 30008 submits the order. All steps share
 * m_stateEnum, m_isPosting, m_rdyPostStr and the cached m_custid, m_orderseq and m_price, so only
 * one flow can run at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using PriteTo.StanderMobile.AndroidInterface;

/// <summary>
/// RestfulInterface.cs
/// * ICVP APP Restful 调用 **
/// </summary>
public class RestfulInterface : MonoSingleton<RestfulInterface> {

    //订购会员回调委托
    public OnECOPSERVICE0009Delegate OnECOPSERVICE0009Dlgt;
    //订购点播券之用户信息查询流程回调委托
    public OnECOPSERVICE30005Delegate OnECOPSERVICE30005_7_26Dlgt;
    //点播券订购之订购提交流程回调委托
    public OnECOPSERVICE30008Delegate OnECOPSERVICE30008Dlgt;
    //POST消息字符串数组
    private string[] m_rdyPostStr = new string[10];
    /// <summary>
    /// Set just before each PostJson call and cleared at the top of OnCommonRequest. While set,
    /// every send method returns at once, so Update does not post the same step again on later
    /// frames.
    /// </summary>
    bool m_isPosting = false;
    //请求失败次数
    byte m_tryTimes;
    //用户cust_id
    string m_custid = string.Empty;
    //订单消息
    string m_orderseq = string.Empty;
    //价格信息
    string m_price = string.Empty;
    //状态机
    enum stateEnum { ECOPSERVICE0009, ECOPSERVICE30005, ECOPSERVICE30007, ECOPSERVICE30026, ECOPSERVICE30008, Waiting };
    /// <summary>
    /// Waiting means idle. Only a Ready method moves the state away from Waiting, and only
    /// OnCommonRequest moves it back.
    /// </summary>
    stateEnum m_stateEnum = stateEnum.Waiting;

    #region 对外委托
    //订购会员回调委托
    public delegate void OnECOPSERVICE0009Delegate(bool flg, string data);
    //订购点播券之用户信息查询流程回调委托
    public delegate void OnECOPSERVICE30005Delegate(bool flg, string data);
    //点播券订购之订购提交流程回调委托
    public delegate void OnECOPSERVICE30008Delegate(bool flg, string data, string orderseq);
    #endregion

    #region Unity生命期函数
    void Start () {
		
	}

    /// <summary>
    /// Runs the step named by m_stateEnum with the arguments the matching Ready method stored in
    /// m_rdyPostStr. Five slots at most are read, for 30007. This runs every frame, so a step is
    /// retried until m_isPosting blocks it or the state returns to Waiting.
    /// </summary>
    void Update () {
        //准备开始订购会员流程
        if (m_stateEnum == stateEnum.ECOPSERVICE0009)
            ECOPSERVICE0009(m_rdyPostStr[0], m_rdyPostStr[1]);
        //订购点播券之用户信息查询流程 
        else if (m_stateEnum == stateEnum.ECOPSERVICE30005)
            ECOPSERVICE30005(m_rdyPostStr[0]);
        //订购点播券之订单校验流程
        else if (m_stateEnum == stateEnum.ECOPSERVICE30007)
            ECOPSERVICE30007(m_rdyPostStr[0], m_rdyPostStr[1], m_rdyPostStr[2], m_rdyPostStr[3], m_rdyPostStr[4]);
        //点播券订购之订购提交流程
        else if (m_stateEnum == stateEnum.ECOPSERVICE30008)
            ECOPSERVICE30008(m_rdyPostStr[0], m_rdyPostStr[1], m_rdyPostStr[2]);
        //订购点播券之费用计算流程
        else if (m_stateEnum == stateEnum.ECOPSERVICE30026)
            ECOPSERVICE30026(m_rdyPostStr[0], m_rdyPostStr[1], m_rdyPostStr[2]);
    }
    public override void Init(){
	}
    #endregion

    #region 各功能模块
    #region Header请求生成
    /// <summary>
    /// Builds the request header map from six fields and a signature over those fields plus the
    /// exact body text that will be posted. route_value carries the phone number passed in.
    /// </summary>
    Dictionary<string, string> CreateHeader(string phoneNum, string body)
    {
        Dictionary<string, string> dicInfo = new Dictionary<string, string>();

        string appId = "YOUR_APP_ID";
        string busiSerial = PriteTo.StanderMobile.AndroidInterface.AndroidInterface.GetUUID();
        string nonce = RandomString(32);
        // Gives 17 digits: four for the year, two each for month, day, hour, minute and second,
        // then three for milliseconds, all in local time.
        string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
        string route_type = "1";
        string route_value = phoneNum;

        dicInfo.Add("appId", appId);
        dicInfo.Add("busiSerial", busiSerial);
        dicInfo.Add("nonce", nonce);
        dicInfo.Add("timestamp", timestamp);
        dicInfo.Add("route_type", route_type);
        dicInfo.Add("route_value", route_value);

        // The signature is computed by the Android side over the same appId, busiSerial, nonce and
        // timestamp values placed in the map. Those values are generated once here, so the header
        // and the signature agree.
        string sign = AndroidInterface.GetSignString(appId, busiSerial,
                nonce, timestamp, route_type, route_value, body);
        Debug.Log("sign = " + sign);
        // When the Android call returns null, the fixed string below is sent as the sign value
        // instead.
        if (sign == null)
            sign = "ALDF98AF439DAFAFIDAJ";
        dicInfo.Add("sign", sign);
        return dicInfo;
    }
    #endregion

    #region 流程1：订购会员
    /// <summary>
    /// 订购会员
    /// </summary>
    /// <param name="phoneNum">手机号</param>
    /// <param name="productid">套餐id</param>
    void ECOPSERVICE0009(string phoneNum, string productid)
    {
        // Keeps a second request from starting while one is outstanding. The state stays set, so
        // Update calls this again on a later frame.
        if (m_isPosting)
            return;
        //取消息头
        string requestId = AndroidInterface.GetUUID();

        // Produces a body of the form {"userinfo":{"servernum":phone},"productinfo":{productid,
        // productgroup "0", producttype "0", ordertype "1"}}.
        JsonData userInfo = new JsonData();
        JsonData serverInfo = new JsonData();
        JsonData productInfo = new JsonData();
        serverInfo["servernum"] = phoneNum;
        userInfo["userinfo"] = serverInfo;
        productInfo["productid"] = productid;
        productInfo["productgroup"] = "0";
        productInfo["producttype"] = "0";
        productInfo["ordertype"] = "1";
        userInfo["productinfo"] = productInfo;
        string json = JsonMapper.ToJson(userInfo);
        Debug.Log("订购会员  ECOPSERVICE0009请求消息：" + json);
        // The header is signed over this serialized string, while PostJson receives the JsonData
        // object itself.
        Dictionary<string, string> records = CreateHeader(phoneNum, json);
        string url = "https://203.0.113.10:8002/eaop/rest/BSS/commodity/productorder/v1.1.1 ";
        m_isPosting = true;
        AndroidPhpShell.PostJson(url, userInfo, OnCommonRequest, records);
    }
    #endregion
    #region 流程2：订购点播券之用户信息查询流程
    /// <summary>
    /// 订购点播券之用户信息查询流程
    /// </summary>
    /// <param name="phoneNum"></param>
    void ECOPSERVICE30005(string phoneNum)
    {
        if (m_isPosting)
            return;
        
        JsonData body = new JsonData();
        JsonData servnumber = new JsonData();
        // The body is {"queryselect":{"servnumber":phone}}. The reply's result.subinfo.custid is
        // read in OnCommonRequest and passed on to step 30007.
        servnumber["servnumber"] = phoneNum;
        body["queryselect"] = servnumber;
        string json = JsonMapper.ToJson(body);
        Dictionary<string, string> records = CreateHeader(phoneNum, json);
        Debug.Log("订购点播券之用户信息查询流程  ECOPSERVICE30005请求消息：" + json);
        string url = "https://203.0.113.10:8002/eaop/rest/BSS/query/ccqrysubsinfo/v1.1.1 ";
        m_isPosting = true;
        AndroidPhpShell.PostJson(url, body, OnCommonRequest, records);
    }
    #endregion
    #region 流程3：订购点播券之订单校验流程
    /// <summary>
    /// 订购点播券之订单校验流程
    /// </summary>
    /// <param name="phoneNum"></param>
    /// <param name="custid"></param>
    /// <param name="prodid"></param>
    /// <param name="serviceid"></param>
    /// <param name="price"></param>
    void ECOPSERVICE30007(string phoneNum, string custid, string prodid,
        string serviceid, string price)
    {
        // Builds a nested order-check body: custinfo, then userinfolist.userinfo, then
        // prodchinfolist.prodchinfo, then prodservicelist.service. Each list level is a
        // one-element JSON array, except service, which holds two entries.
        if (m_isPosting)
            return;
        JsonData body = new JsonData();

        JsonData custInfo = new JsonData();
        custInfo["custid"] = custid;
        custInfo["custtype"] = "1";
        body["custinfo"] = custInfo;

        JsonData userInfoList = new JsonData();
        JsonData userInfo = new JsonData();
        userInfo["servnumber"] = phoneNum;
        //ActionCode
        userInfo["rectype"] = "ChangeProduct";

        //订购产品相应对象
        JsonData prodChInfoList = new JsonData();
        JsonData prodChInfo = new JsonData();
        prodChInfo["optype"] = "0";
        prodChInfo["prodid"] = "prod.10086000032467";
        prodChInfo["efftype"] = "0";

        //订购产品的服务信息相应对象
        JsonData prodServiceList = new JsonData();
        JsonData service = new JsonData();
        //服务标识 serviceid :计费服务编码
        service["serviceid"] = "YX5GZZDBFW";
        //服务参数
        JsonData propara = new JsonData();
        JsonData param = new JsonData();
        //伪JsonData：为了使json消息在win和安卓端都可自由转换的字符串
        string fangJson = "[{\"paraid\":\"TVPayAmount\",\"paravalue\":\" " + price +
            "\",\"optype\":\"0\"},{\"paraid\":\"VideoName\",\"paravalue\":\"" + Global.currentVedioDetailData.cnName + 
            "\",\"optype\":\"0\"},{\"paraid\":\"VideoID\",\"paravalue\":\"" + Global.currentVedioDetailData.mediaId + 
            "\",\"optype\":\"0\"},{\"paraid\":\"YOUR_APP_ID\",\"paravalue\":\"111\",\"optype\":\"0\"}]";
        // Parsing the hand-written text gives a JsonData array with four paraid/paravalue/optype
        // entries. Price and the current video's name and id are inserted into it as plain text.
        param = JsonMapper.ToObject(fangJson);
        
        propara["propara"] = param;
        service["proparalist"] = propara;

        //计费类型
        JsonData service2 = new JsonData();
        service2["serviceid"] = "OnceFeePayType";
        //服务参数
        JsonData propara2 = new JsonData();
        JsonData param2 = new JsonData();
        //伪JsonData：为了使json消息在win和安卓端都可自由转换的字符串
        //付费类型， 1-包年直接代表全年， 2-按天付费， 3-按次付费
        string fangJson2 = "[{\"paraid\":\"SubFeePayType\",\"paravalue\":\"1\",\"optype\":\"0\"}]";
        param2 = JsonMapper.ToObject(fangJson2);

        propara2["propara"] = param2;
        service2["proparalist"] = propara2;
        // Serializing each service object and joining them inside brackets, then parsing the
        // result, turns the two objects into one two-element array: [service, service2].
        string str = "[" + JsonMapper.ToJson(service) + "," + JsonMapper.ToJson(service2) + "]";
        JsonData str1 = JsonMapper.ToObject(str);

        prodServiceList["service"] = str1;
        prodChInfo["prodservicelist"] = prodServiceList;

        string str2 = "[" + JsonMapper.ToJson(prodChInfo) + "]";
        prodChInfoList["prodchinfo"] = JsonMapper.ToObject(str2);
        userInfo["prodchinfolist"] = prodChInfoList;

        string str3 = "[" + JsonMapper.ToJson(userInfo) + "]";
        userInfoList["userinfo"] = JsonMapper.ToObject(str3);
        body["userinfolist"] = userInfoList;
        //转成Json字符串
        string json = JsonMapper.ToJson(body);
        Debug.Log("订购点播券之订单校验流程 ECOPSERVICE30007 请求消息：" + json);
        
        // The reply's result.orderseq is read in OnCommonRequest and feeds steps 30026 and 30008.
        Dictionary<string, string> records = CreateHeader(phoneNum, json);
        string url = "https://203.0.113.10:8002/eaop/rest/BSS/service/odchkorderinfo/v1.1.1 ";
        m_isPosting = true;
        AndroidPhpShell.PostJson(url, body, OnCommonRequest, records);
    }
    #endregion

    #region 流程5：订购点播券之费用计算流程
    /// <summary>
    /// 订购点播券之费用计算流程
    /// </summary>
    /// <param name="orderseq"></param>
    /// <param name="phoneNum"></param>
    /// <param name="custid"></param>
    void ECOPSERVICE30026(string phoneNum, string orderseq, string custid)
    {
        if (m_isPosting)
            return;
        // The fee-calculation body holds only the orderseq from step 30007 and the custid from
        // step 30005, with custtype "1".
        JsonData body = new JsonData();

        body["orderseq"] = orderseq;
        JsonData custinfo = new JsonData();
        custinfo["custid"] = custid;
        custinfo["custtype"] = "1";
        body["custinfo"] = custinfo;

        //转成Json字符串
        string json = JsonMapper.ToJson(body);
        Debug.Log("订购点播券之费用计算流程 ECOPSERVICE30026 请求消息：" + json);
        Dictionary<string, string> records = CreateHeader(phoneNum, json);
        string url = "https://203.0.113.10:8002/eaop/rest/BSS/service/odqryorderfee_extra/v1.1.1";
        m_isPosting = true;
        AndroidPhpShell.PostJson(url, body, OnCommonRequest, records);
    }
    #endregion

    #region 流程6：点播券订购之订购提交流程ECOPSERVICE30008
    /// <summary>
    /// 点播券订购之订购提交流程ECOPSERVICE30008
    /// </summary>
    /// <param name="phoneNum"></param>
    /// <param name="custid"></param>
    /// <param name="orderseq"></param>
    void ECOPSERVICE30008(string phoneNum, string custid, string orderseq)
    {
        if (m_isPosting)
            return;
        // The submit body has the same two fields as the 30026 body, with their keys in a
        // different order.
        JsonData body = new JsonData();

        JsonData custinfo = new JsonData();
        custinfo["custid"] = custid;
        custinfo["custtype"] = "1";
        body["custinfo"] = custinfo;

        body["orderseq"] = orderseq;

        //转成Json字符串
        string json = JsonMapper.ToJson(body);
        Debug.Log("点播券订购之订购提交流程 ECOPSERVICE30008 请求消息：" + json);

        Dictionary<string, string> records = CreateHeader(phoneNum, json);
        string url = "https://203.0.113.10:8002/eaop/rest/BSS/service/odcommitorder_extra/v1.1.1";
        m_isPosting = true;
        AndroidPhpShell.PostJson(url, body, OnCommonRequest, records);
    }
    #endregion
    #endregion

    #region 通用Post回调解析
    /// <summary>
    /// Handles the reply for whichever step m_stateEnum names. A reply counts as success only when
    /// both respcode and resptype are the string "0".
    /// </summary>
    void OnCommonRequest(string requestStr)
    {
        Debug.Log("OnCommonRequest call back with " + requestStr);
        // Cleared before parsing, so that a rejected reply lets Update send the same step again on
        // the next frame.
        m_isPosting = false;
        if (requestStr != null)
        {
            JsonData rspJsonData = JsonMapper.ToObject(requestStr);
            if (rspJsonData["respcode"].ToString() == "0" && rspJsonData["resptype"].ToString() == "0")
            {
                stateEnum tmp = m_stateEnum;
                // The state must be Waiting before the chained Ready call below, because every
                // Ready method returns without effect unless the state is Waiting. A handler that
                // calls a Ready method from inside the delegate would take the state first, and
                // the chained call would then be ignored.
                m_stateEnum = stateEnum.Waiting;
                DelegateFunctionStart(tmp, true, requestStr);
                // Continues the voucher chain: 30005 leads to 30007 and caches custid, 30007 leads
                // to 30026 and caches orderseq, and 30026 leads to 30008. A successful 0009 or
                // 30008 ends with the state at Waiting.
                if (tmp == stateEnum.ECOPSERVICE30005)
                {
                    m_custid =  rspJsonData["result"]["subinfo"]["custid"].ToString();
                    ECOPSERVICE30007Ready(Global.s_currentCvrUserID, m_custid, Global.s_prodId, Global.s_serviceId,m_price);
                }
                else if (tmp == stateEnum.ECOPSERVICE30007)
                {
                    m_orderseq =  rspJsonData["result"]["orderseq"].ToString();
                    ECOPSERVICE30026Ready(Global.s_currentCvrUserID, m_orderseq, m_custid);
                }
                else if (tmp == stateEnum.ECOPSERVICE30026)                            
                    ECOPSERVICE30008Ready(Global.s_currentCvrUserID, m_custid, m_orderseq);
            }
            else
            {
                // On the first and second rejections the state is kept, so Update resends the
                // request. On the third, the user is told the order failed and the step's delegate
                // receives false.
                m_tryTimes ++;
                if (m_tryTimes >= 3)
                {
                    m_tryTimes = 0;
                    stateEnum tmp = m_stateEnum;
                    m_stateEnum = stateEnum.Waiting;
                    MessageBox.Instance.ShowNoBtnBox("订购失败！", Color.white, 3.0f);
                    DelegateFunctionStart(tmp, false, requestStr);
                }
            }
        }
        else
        {
            // A null reply fails the step at once, with no retry, and resets the counter.
            m_tryTimes = 0;
            stateEnum tmp = m_stateEnum;
            m_stateEnum = stateEnum.Waiting;
            MessageBox.Instance.ShowNoBtnBox("订购失败！", Color.white, 3.0f);
            DelegateFunctionStart(tmp, false, requestStr);
        }
    }

    /// <summary>
    /// Routes the result to the delegate for the finished step. Steps 30005, 30007 and 30026 share
    /// one delegate, so during a full voucher order it can be called up to three times with
    /// success, each time with a different reply text.
    /// </summary>
    private void DelegateFunctionStart(stateEnum state, bool flg, string requestStr)
    {
        Debug.Log("Restful callback = " + state);
        switch (state)
        {
            case stateEnum.ECOPSERVICE0009:
                if (OnECOPSERVICE0009Dlgt != null)
                    OnECOPSERVICE0009Dlgt(flg, requestStr);
                break;
            case stateEnum.ECOPSERVICE30005:
                if (OnECOPSERVICE30005_7_26Dlgt != null)
                    OnECOPSERVICE30005_7_26Dlgt(flg, requestStr);
                break;
            case stateEnum.ECOPSERVICE30007:
                if (OnECOPSERVICE30005_7_26Dlgt != null)
                    OnECOPSERVICE30005_7_26Dlgt(flg, requestStr);
                break;
            case stateEnum.ECOPSERVICE30026:
                if (OnECOPSERVICE30005_7_26Dlgt != null)
                    OnECOPSERVICE30005_7_26Dlgt(flg, requestStr);
                break;
            case stateEnum.ECOPSERVICE30008:
                if (OnECOPSERVICE30008Dlgt != null)
                {
                    // Passes the orderseq cached from step 30007 along with the reply.
                    OnECOPSERVICE30008Dlgt(flg, requestStr, m_orderseq);
                    Debug.Log("OnECOPSERVICE30008Dlgt End");
                }
                break;
            default:
                break;
        }
    }
    #endregion

    #region 准备发送数据函数

    /// <summary>
    /// 获取SIM卡上的手机号，并订购会员
    /// </summary>
    /// <param name="phoneNum">手机号</param>
    /// <param name="productid">套餐id </param>
    public void ECOPSERVICE0009Ready(string phoneNum, string productid)
    {
        // Called from outside to start the membership order. The call is ignored while any step is
        // pending.
        if (m_stateEnum != stateEnum.Waiting)
            return;
        m_stateEnum = stateEnum.ECOPSERVICE0009;
        m_rdyPostStr[0] = phoneNum;
        m_rdyPostStr[1] = productid;
    }

    /// <summary>
    /// Starts the voucher chain. The price goes into m_price rather than a slot, because the slots
    /// are overwritten at each step and the price is needed two steps later, by 30007.
    /// </summary>
    public void ECOPSERVICE30005Ready(string phoneNum, string price)
    {
        Debug.Log( "准备信息查询   价格：" + price);
        if (m_stateEnum != stateEnum.Waiting)
            return;
        m_stateEnum = stateEnum.ECOPSERVICE30005;
        m_rdyPostStr[0] = phoneNum;
        m_price = price;
    }

    /// <summary>
    /// Called with price m_price from OnCommonRequest after 30005 succeeds. Its five arguments fill
    /// slots 0–4 for Update.
    /// </summary>
    public void ECOPSERVICE30007Ready(string phoneNum, string custid, string prodid, string serviceid,string price)
    {
        if (m_stateEnum != stateEnum.Waiting)
            return;
        m_stateEnum = stateEnum.ECOPSERVICE30007;
        m_rdyPostStr[0] = phoneNum;
        m_rdyPostStr[1] = custid;
        m_rdyPostStr[2] = prodid;
        m_rdyPostStr[3] = serviceid;
        m_rdyPostStr[4] = price;
    }

    /// <summary>
    /// Slot order is phone, orderseq, custid, which matches the parameter order of
    /// ECOPSERVICE30026.
    /// </summary>
    public void ECOPSERVICE30026Ready(string phoneNum, string orderseq, string custid)
    {
        if (m_stateEnum != stateEnum.Waiting)
            return;
        m_stateEnum = stateEnum.ECOPSERVICE30026;
        m_rdyPostStr[0] = phoneNum;
        m_rdyPostStr[1] = orderseq;
        m_rdyPostStr[2] = custid;
    }

    /// <summary>
    /// Slot order is phone, custid, orderseq, which differs from 30026. Update reads the slots in
    /// this order.
    /// </summary>
    public void ECOPSERVICE30008Ready(string phoneNum, string custid, string orderseq)
    {
        Debug.Log(" 订单消息：" + orderseq);
        if (m_stateEnum != stateEnum.Waiting)
            return;
        m_stateEnum = stateEnum.ECOPSERVICE30008;
        m_rdyPostStr[0] = phoneNum;
        m_rdyPostStr[1] = custid;
        m_rdyPostStr[2] = orderseq;
    }
    #endregion
    #region 生成随机数
    /// <summary>
    /// Returns length characters drawn from 36 digits and capital letters, using bytes from a
    /// cryptographic generator.
    /// </summary>
    string RandomString(int length)
    {
        string characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // A negative length gives an empty byte array, the loop does not run, and an empty string
        // is returned.
        byte[] randomBytes = new byte[Math.Max(length, 0)];
        using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            random.GetBytes(randomBytes);
        }

        string result = string.Empty;
        for (int i = 0; i < length; i++)
        {
            // Each byte is reduced modulo 36 to pick a character. For example, byte 200 gives 200
            // % 36 = 20, which is 'K'.
            result += characters[randomBytes[i] % characters.Length];
        }
        Debug.Log("RandomSting = " + result);
        return result;
    }
    #endregion
}
