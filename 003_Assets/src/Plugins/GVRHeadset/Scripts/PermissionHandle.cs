/*
 * Handles an Android permission result string. A result containing PermissionsPass sets
 * Global.isAgreePermissions to true, one containing PermissionsRefuse sets it false, and either is
 * then forwarded to CardBoardParamsMgr; any other string changes nothing.
 */
using UnityEngine;

public class PermissionHandle : MonoBehaviour
{
    CardBoardParamsMgr cardBoardParamsMgr = null;

    public void PermissionsResult(string result)
    {
        // AppMain is looked up again on each call until it exists, then cached; the global flag is
        // set even when it is missing.
        if(cardBoardParamsMgr==null &&GameObject.Find("AppMain"))
            cardBoardParamsMgr = GameObject.Find("AppMain").GetComponent<CardBoardParamsMgr>();
        Debug.Log($"接受到android  权限回调{result}");
        if (result.Contains("PermissionsPass"))
        {
            //允许权限
            Global.isAgreePermissions = true;

            
            // 执行登录流程
            if (cardBoardParamsMgr)
            {
                cardBoardParamsMgr.PermissionsCallback(true);
            }
        }
        else if (result.Contains("PermissionsRefuse"))
        {
            Global.isAgreePermissions = false;
            //拒绝权限
            if (cardBoardParamsMgr)
            {
                cardBoardParamsMgr.PermissionsCallback(false);
            }
                  
        }
    }
}
