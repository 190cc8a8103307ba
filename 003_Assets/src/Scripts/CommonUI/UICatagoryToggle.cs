/*
 * Shows one panorama entry in a list. Assigning its data enables the toggle, and the next Update
 * asks PhpShell once for the poster texture. The callback shows that texture, or a placeholder
 * when none arrives. Turning the toggle on passes the data to the ImagePlayManager object found by
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using PriteTo.StanderMobile.Data;

/// <summary>
/// 全景列表的按钮类
/// </summary>
public class UICatagoryToggle : MonoBehaviour, IPointerClickHandler, IPointerExitHandler
{
    PanoramaData m_panoramaData;
    public RawImage CoverImage;

    bool isGetContentsDone = false;
    Toggle toggle;
    BoxCollider boxConllider;

	void Start () {
        toggle = GetComponentInChildren<Toggle>();
        boxConllider = GetComponent<BoxCollider>();
        // Only a change to on is handled, so deselecting the toggle does nothing.
        toggle.onValueChanged.AddListener((bool bol)=>
        {
            if (bol)
            {
                if(m_panoramaData!=null)
                {
                    GameObject.Find("ImagePlayManager").GetComponent<ImagePlayManager>().InitPanoramaData(PanoramaData);
                }
            }
        });
    }
	
    public PanoramaData PanoramaData
    {
        get { return m_panoramaData; }
        set
        {
            m_panoramaData = value;
            // Clearing the flag makes the next Update fetch the new entry's poster.
            isGetContentsDone = false;

            if (m_panoramaData == null)
            {
                toggle.enabled = false;
            }
            else
            {
                toggle.enabled = true;
            }
        }
    }

	void Update () {
        GetContents();
	}

    void GetContents()
    {
        // This runs once per assigned entry, and an entry without a poster path keeps the current
        // cover.
        if (isGetContentsDone == false && PanoramaData != null
            && string.IsNullOrEmpty(m_panoramaData.posterFirst)==false)
        {
            PhpShell.Instance.GetTexture(m_panoramaData.posterFirst, onCoverImage, m_panoramaData.id);
            isGetContentsDone = true;
        }
    }


    void onCoverImage(Texture data)
    {
        if (data != null)
        {
            if (CoverImage != null)
            {
                CoverImage.texture = data;
            }
        }
        else
        {
            if (CoverImage != null)
            {
                // A null texture means nothing was loaded, so the shared placeholder is shown.
                CoverImage.texture = ResourcesManager.Instance.noitem;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // This handler only turns the toggle on, and only when data has enabled it.
        if (toggle.enabled)
        {
            toggle.isOn = true;
        }
    }
}
