using System;
using LitJson;
using UnityEngine;

// What this build is: the headset it runs on and the app's name and package, from the build's Resources/BuildConfig.
public class SydeviaBuildConfig : MonoBehaviour
{
    public EquipmentModel device_model = EquipmentModel.EVDELIA;
    public string AppName;
    public string PackageName;

    void Awake()
    {
        TextAsset config = Resources.Load<TextAsset>("BuildConfig");
        if (config == null) return;
        JsonData json = JsonMapper.ToObject(config.text);
        device_model = (EquipmentModel)Enum.Parse(typeof(EquipmentModel), json["DeviceModel"].ToString(), true);
        AppName = json["AppName"].ToString();
        PackageName = json["PackageName"].ToString();
    }
}
