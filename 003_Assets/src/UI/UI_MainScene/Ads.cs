/*
 * Copies three advertisement textures from `Global.s_adTextures` onto three materials once all
 * three are available. `Update` polls the shared list, and `SetTex` assigns each texture after a
 * short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ads : MonoBehaviour
{
    public Material m_matLeft;
    public Material m_matMiddle;
    public Material m_matRight;
    bool m_setTextures = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Triggers only when the count is exactly 3; the flag keeps the three coroutines from
        // starting again.
        if (m_setTextures == false && Global.s_adTextures.Count == 3)
        {
            m_setTextures = true;
            for (int i = 0; i < 3; i++)
            {
                // The string overload passes `i` as the coroutine's single argument.
                StartCoroutine("SetTex", i);
            }
        }
    }

    IEnumerator SetTex(int index)
    {
        yield return new WaitForSeconds(0.1f);

        if (index == 0)
        {
            Debug.Log("设置");
            m_matLeft.SetTexture("_tex01", Global.s_adTextures[0]);
        }
        else if (index == 1)
        {
            // The middle material takes the texture as its main texture, while the side materials
            // use the `_tex01` property.
            m_matMiddle.mainTexture = Global.s_adTextures[1];
        }
        else if (index == 2)
        {
            m_matRight.SetTexture("_tex01", Global.s_adTextures[2]);
        }
    }
}
