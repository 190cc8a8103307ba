/*
 * Builds message boxes as new objects under this singleton's object. Each box is named after its
 * message and holds a text and zero to two buttons. It is kept in mesgBoxlist, with its OK action
 * in m_okActions. Every removal, whether by button, timer, name or ClearAllBox, goes through
 * DeleteBox(GameObject, bool), which drops both entries and destroys the box.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The OLD program's message boxes: a text with none, one or two buttons, shown on top of everything.
public class MessageBox : MonoSingleton<MessageBox>
{
    /// <summary>
    /// Open boxes in creation order. DeleteBox only acts on boxes still listed here, so a box that
    /// has been removed once is never removed or acted on again.
    /// </summary>
    public List<GameObject> mesgBoxlist = new List<GameObject>();
    private Dictionary<GameObject, UnityAction> m_okActions = new Dictionary<GameObject, UnityAction>();

    // A box that goes away by itself after the given seconds.
    public GameObject ShowNoBtnBox(string msg, Color color, float seconds = 2f)
    {
        GameObject box = CreateBox(msg, color, null);
        // If the box was already removed by then, the delayed DeleteBox does not find it in the
        // list and does nothing.
        StartCoroutine(DeleteLater(box, seconds));
        return box;
    }

    public GameObject ShowOneBtnBox(string msg, Color color, UnityAction onOk, string buttonText = null)
    {
        return CreateBox(msg, color, onOk, buttonText ?? "确定");
    }

    public GameObject ShowTwoBtnBox(string msg, Color color, UnityAction onOk, UnityAction onCancel, string okText = null, string cancelText = null)
    {
        GameObject box = CreateBox(msg, color, onOk, okText ?? "确定");
        // Cancel removes the box without running its OK action, then runs onCancel.
        AddButton(box, "CancelBtn", cancelText ?? "取消", () => { DeleteBox(box, false); if (onCancel != null) onCancel(); });
        return box;
    }

    // Removes the boxes showing the message; doOk runs their OK action as if it was clicked.
    public void DeleteBox(string msg, bool doOk)
    {
        // Iterates over a copy, since DeleteBox removes from the list. Because boxes are named
        // after their message, every box showing that text is removed.
        foreach (GameObject box in mesgBoxlist.ToArray())
        {
            if (box.name == msg) DeleteBox(box, doOk);
        }
    }

    public void DeleteBox(GameObject box, bool doOk)
    {
        if (!mesgBoxlist.Remove(box)) return;
        UnityAction onOk;
        m_okActions.TryGetValue(box, out onOk);
        m_okActions.Remove(box);
        Destroy(box);
        // The OK action runs after both entries are gone, so it may open a new box with the same
        // message without that box being removed here.
        if (doOk && onOk != null) onOk();
    }

    public bool CheckBoxObj(string msg)
    {
        return mesgBoxlist.Exists(box => box.name == msg);
    }

    public void ClearAllBox()
    {
        foreach (GameObject box in mesgBoxlist.ToArray()) DeleteBox(box, false);
    }

    private GameObject CreateBox(string msg, Color color, UnityAction onOk, string okText = null)
    {
        GameObject box = new GameObject(msg);
        box.transform.SetParent(transform, false);
        TextMeshProUGUI text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        text.transform.SetParent(box.transform, false);
        text.text = msg;
        text.color = color;
        mesgBoxlist.Add(box);
        m_okActions[box] = onOk;
        // There is no button when okText is null, as for ShowNoBtnBox. The OK button deletes the
        // box and runs its OK action.
        if (okText != null) AddButton(box, "OkBtn", okText, () => DeleteBox(box, true));
        return box;
    }

    private void AddButton(GameObject box, string name, string label, UnityAction onClick)
    {
        GameObject button = new GameObject(name);
        button.transform.SetParent(box.transform, false);
        button.AddComponent<Button>().onClick.AddListener(onClick);
        TextMeshProUGUI text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        text.transform.SetParent(button.transform, false);
        text.text = label;
    }

    private IEnumerator DeleteLater(GameObject box, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        DeleteBox(box, false);
    }
}
