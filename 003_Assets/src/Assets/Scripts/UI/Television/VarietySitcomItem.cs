/*
 * Fills one episode tile with its cnName text and a poster fetched asynchronously through
 * PhpShell. It also doubles the name label's height while the pointer is over the tile.
 */
using PriteTo.StanderMobile.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using DbgLog;
public class VarietySitcomItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler

{
    public RawImage m_rawImage;
    public TextMeshProUGUI m_nametext;
    public RawImage m_zanrawImage;
    public TextMeshProUGUI m_zantext;

    private float m_oneSizeDeltaY;
    public void SetItemData(Everyepisode content)
    {
        m_nametext.text = content.cnName;
        if (m_nametext != null)
        {
            // Keeps the label's starting height so that OnPointerExit can restore it and
            // OnPointerEnter can double it.
            m_oneSizeDeltaY = m_nametext.rectTransform.sizeDelta.y;
        }
        // The texture arrives later in a callback. The checks skip a null result and an unassigned
        // image.
        PhpShell.Instance.GetTexture(content.posterListPath, (data) =>
        {
            if (data != null)
            {
                if (m_rawImage != null)
                {
                    m_rawImage.texture = data;
                }
            }
        }, content.id);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_nametext)
            m_nametext.rectTransform.sizeDelta = new Vector2(m_nametext.rectTransform.sizeDelta.x, m_oneSizeDeltaY);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_nametext)
            m_nametext.rectTransform.sizeDelta = new Vector2(m_nametext.rectTransform.sizeDelta.x, m_oneSizeDeltaY * 2);
    }
}
