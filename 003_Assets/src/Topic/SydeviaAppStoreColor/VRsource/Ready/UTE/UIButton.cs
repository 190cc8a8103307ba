/*
 * During Start, adds logging handlers to a Button's click and a Toggle's value change on the same
 * GameObject, for whichever of the two is present.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIButton : MonoBehaviour {


   

	// Use this for initialization
	void Start ()
    { 
       

        if (GetComponent<Button>())
        { 
            GetComponent<Button>().onClick.AddListener(OnClick);

        }
        if(GetComponent<Toggle>())
        {
            GetComponent<Toggle>().onValueChanged.AddListener(OnTogalValueChanged);
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}
    void OnClick()
    {
        Debug.Log("OnClick");
    }
    void OnTogalValueChanged(bool value)
    {
        // Logs the new toggle state, true or false.
        Debug.Log("OnTogalValueChanged + " +value);
    }
}
