/*
 * Picks a UI input component for this canvas from the SDK's default equipment model, then sets the
 * canvas world camera to the SDK main camera.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 针对不同平台加载对应的UI交互
/// </summary>
public class UIBaseCanvasHelper : MonoBehaviour {

	/// <summary>
	/// 统一设置UICamera
	/// </summary>
	void Start () {
		// This matches a substring of the enum name, so a model name containing both Pico and GVR
		// takes this branch.
		if (SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("Pico"))
		{
			Debug.Log("Devon---> Android Pico!!!");
			gameObject.AddComponent<Pvr_UICanvas>();
		}
		else if (SDKGlobalManager.Instance.sdkDefaultModel.ToString().Contains("GVR"))
		{
			gameObject.AddComponent<GraphicRaycaster>();
		}
		else if(SDKGlobalManager.Instance.sdkDefaultModel == EquipmentModel.EVDELIA)
		{
		}
		else
		{
			Debug.LogError("Android 未知设备，无法加载UI交互！");
		}

		// Exceptions, such as a null main camera or a missing Canvas, are swallowed and leave
		// worldCamera unchanged.
		try
		{
			Camera _mainCamera = SDKGlobalManager.Instance.mainCamera.GetComponent<Camera>();
			if(_mainCamera)
			{
				transform.GetComponent<Canvas>().worldCamera = _mainCamera;
			}
		}
		catch (System.Exception)
		{
		}
	}

}
