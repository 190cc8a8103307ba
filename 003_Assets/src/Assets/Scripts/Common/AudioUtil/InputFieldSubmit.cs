/*
 * Turns Enter in the attached InputField into a submit. Awake switches the field to multi-line
 * newline mode, where Enter arrives as a '\n' character. CheckForEnter is hooked into
 * onValidateInput only while the component is enabled, and it fires onSubmit with the current
 * text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using InputField = UnityEngine.UI.InputField;

[System.Serializable]
public class StringUnityEvent : UnityEvent<string>
{
}

[RequireComponent(typeof(InputField))]
public class InputFieldSubmit : MonoBehaviour
{
    public StringUnityEvent onSubmit;

    private InputField inputField;

    private void Awake()
    {
        inputField = GetComponent<InputField>();
        inputField.lineType = InputField.LineType.MultiLineNewline;
    }

    private void OnEnable()
    {
        inputField.onValidateInput += CheckForEnter;
    }

    private void OnDisable()
    {
        inputField.onValidateInput -= CheckForEnter;
    }

    private char CheckForEnter(string text, int charIndex, char addedChar)
    {
        if (addedChar == '\n' && onSubmit != null)
        {
            onSubmit.Invoke(text);
            // Returning '\0' rejects the typed character, so the newline never enters the text.
            // The text passed on is the value before this key; with no onSubmit assigned, the
            // newline is kept.
            return '\0';
        }

        return addedChar;
    }
}
