/*
 * Maps either of two scrollbars to a grey tint set on the _Color of each listed material. The
 * first scrollbar's value is reapplied whenever the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UpdateScreenBrightness : MonoBehaviour
{
    public Scrollbar screenBrigthnesScrollbar1;
    public Scrollbar screenBrigthnesScrollbar2;
    public List<Material> materials;
    private float bright=0.5f;
    private void OnEnable()
    {

        screenBrigthnesScrollbar1.onValueChanged.AddListener(OnValueChenge);
        screenBrigthnesScrollbar2.onValueChanged.AddListener(OnValueChenge);
        bright = screenBrigthnesScrollbar1.value;
        OnValueChenge(bright);
    }


    private void OnValueChenge(float vla)
    {
        Debug.Log(" 设置亮度");
        // Maps a value in 0..1 linearly onto 90..250 and floors it. For example, 0.5 gives 90 + 80
        // = 170, so each channel becomes 170/255 ≈ 0.67 with alpha 1.
        int colorData = Mathf.FloorToInt(90 + vla * (250-90));
        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].SetColor("_Color",new Color(colorData/255f, colorData / 255f, colorData / 255f,1));
        }
    }

    private void OnDisable()
    {
        try
        {
            // RemoveAllListeners also drops any other listeners on these scrollbars. Exceptions
            // here are ignored.
            screenBrigthnesScrollbar1.onValueChanged.RemoveAllListeners();
            screenBrigthnesScrollbar2.onValueChanged.RemoveAllListeners();
        }
        catch (System.Exception)
        {

            
        }
      
    }
}
