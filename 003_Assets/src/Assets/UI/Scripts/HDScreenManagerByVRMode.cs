using UnityEngine;

public class HDScreenManagerByVRMode : MonoBehaviour
{

    void Start()
    {


    }

    private void OnEnable()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }


}
