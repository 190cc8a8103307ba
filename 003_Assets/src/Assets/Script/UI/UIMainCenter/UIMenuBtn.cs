/*
 * Sets up the row of category buttons: each button passes its array index, cast to MenuName, to
 * SetMenuOut. Start also fills the buttons from the EPG category list, mapping columnTag
 * category00 to category06 onto button slots 0 to 6. For each match it writes the column name into
 * both the plain label and the effect label and requests the poster texture. Each poster arrives
 * through its own onIconImage callback, which turns it into the sprite of the icon with the same
 * index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriteTo.StanderMobile.Data;
using TMPro;

/// <summary>
/// UIMenuBtn脚本
/// <para> 描述：菜单栏脚本，控制分类切换 </para>
/// </summary>
public class UIMenuBtn : MonoBehaviour
{
    /// <summary>
    /// 分类按钮
    /// </summary>
    public Button[] m_categoryButton;

    /// <summary>
    /// The icon for category button i sits at index i. The callbacks write indices 0 to 6, so the
    /// array needs at least seven entries.
    /// </summary>
    public Image[] m_iconImage;

    /// <summary>
    /// Animator of the first button's click effect, used only once in Start.
    /// </summary>
    Animator ani;
    /// <summary>
    /// Start is called before the first frame update
    /// </summary>

    void Start()
    {
        // Plays the first button's "In" effect and turns on the selection effect. Any exception,
        // such as Find returning null for a missing child, is swallowed so that the button wiring
        // below still runs.
        try
        {
            ani = m_categoryButton[0].transform.Find("Effects/Effects_dj").GetComponent<Animator>();
            ani.Play("In");
            transform.Find("Effects/Effects_xz").gameObject.SetActive(true);
        }
        catch (Exception)
        {
        }

        for (int i = 0; i < m_categoryButton.Length; i++)
        {
            if (m_categoryButton[i] != null)
            {
                // Copies i on each iteration because the lambda captures this local, so button 2
                // passes MenuName 2. Capturing i itself would make every button pass its final
                // value, m_categoryButton.Length.
                int index = i;
                m_categoryButton[i].onClick.AddListener(() =>
                {
                    MonoSingleton<UIMainCenter>.Instance.m_uiMainMenuDetail.SetMenuOut((MenuName)index);
                });
            }
        }

        // The list is read once here, so categories loaded after Start never reach the buttons. An
        // empty list leaves the default labels and icons.
        List<EPGCatagoryDataNote> dataList = MonoSingleton<HttpInterfaceDataManager>.Instance.EPGCatagoryDataNoteList;
        for (int i = 0; i < dataList.Count; i++)
        {
            // Tags must match exactly, and others are ignored. If two entries share a tag, the
            // later name overwrites the label, both poster requests are issued, and the icon ends
            // up as whichever callback runs last.
            if (dataList[i].columnTag == "category00")
            {
                m_categoryButton[0].transform.Find("Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                m_categoryButton[0].transform.Find("Effects/Effects_dj/Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                PhpShell.Instance.GetTexture(dataList[i].posterPath, onIconImage0, dataList[i].id);
            }
            else if (dataList[i].columnTag == "category01")
            {
                m_categoryButton[1].transform.Find("Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                m_categoryButton[1].transform.Find("Effects/Effects_dj/Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                PhpShell.Instance.GetTexture(dataList[i].posterPath, onIconImage1, dataList[i].id);
            }
            else if (dataList[i].columnTag == "category02")
            {
                m_categoryButton[2].transform.Find("Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                m_categoryButton[2].transform.Find("Effects/Effects_dj/Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                PhpShell.Instance.GetTexture(dataList[i].posterPath, onIconImage2, dataList[i].id);
            }
            else if (dataList[i].columnTag == "category03")
            {
                m_categoryButton[3].transform.Find("Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                m_categoryButton[3].transform.Find("Effects/Effects_dj/Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                PhpShell.Instance.GetTexture(dataList[i].posterPath, onIconImage3, dataList[i].id);
            }
            else if (dataList[i].columnTag == "category04")
            {
                m_categoryButton[4].transform.Find("Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                m_categoryButton[4].transform.Find("Effects/Effects_dj/Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                PhpShell.Instance.GetTexture(dataList[i].posterPath, onIconImage4, dataList[i].id);
            }
            else if (dataList[i].columnTag == "category05")
            {
                m_categoryButton[5].transform.Find("Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                m_categoryButton[5].transform.Find("Effects/Effects_dj/Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                PhpShell.Instance.GetTexture(dataList[i].posterPath, onIconImage5, dataList[i].id);
            }
            else if (dataList[i].columnTag == "category06")
            {
                m_categoryButton[6].transform.Find("Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                m_categoryButton[6].transform.Find("Effects/Effects_dj/Label").GetComponentInChildren<TextMeshProUGUI>().text = dataList[i].columnName;
                PhpShell.Instance.GetTexture(dataList[i].posterPath, onIconImage6, dataList[i].id);
            }
        }
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary> 
    void Update()
    {

    }
    /// <summary>
    /// A null texture leaves the current sprite unchanged. The sprite covers the whole texture, for
    /// example Rect(0,0,256,128) for a 256×128 poster, with its pivot at the bottom-left
    /// (Vector2.zero).
    /// </summary>
    private void onIconImage0(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            m_iconImage[0].sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }
    /// <summary>
    /// Same as onIconImage0, for category01 and icon slot 1.
    /// </summary>
    private void onIconImage1(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            m_iconImage[1].sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }
    /// <summary>
    /// Same as onIconImage0, for category02 and icon slot 2.
    /// </summary>
    private void onIconImage2(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            m_iconImage[2].sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }
    /// <summary>
    /// Same as onIconImage0, for category03 and icon slot 3.
    /// </summary>
    private void onIconImage3(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            m_iconImage[3].sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }
    /// <summary>
    /// Same as onIconImage0, for category04 and icon slot 4.
    /// </summary>
    private void onIconImage4(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            m_iconImage[4].sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }
    /// <summary>
    /// Same as onIconImage0, for category05 and icon slot 5.
    /// </summary>
    private void onIconImage5(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            m_iconImage[5].sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }
    /// <summary>
    /// Same as onIconImage0, for category06 and icon slot 6.
    /// </summary>
    private void onIconImage6(Texture data)
    {
        Debug.Log("onIconImage");
        if (data != null)
        {
            m_iconImage[6].sprite = Sprite.Create((Texture2D)data, new Rect(0, 0, ((Texture2D)data).width, ((Texture2D)data).height), Vector2.zero);
        }
    }
}
