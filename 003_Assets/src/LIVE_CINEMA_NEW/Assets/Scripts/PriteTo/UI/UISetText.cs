using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UISetText : MonoBehaviour {

    // Use this for initialization
    void Start () {
        string strNew = GetComponent<TextMeshProUGUI>().text.Replace("@", "\u00A0\u00A0\u00A0\u00A0");
        GetComponent<TextMeshProUGUI>().text = strNew;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
