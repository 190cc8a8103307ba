using UnityEngine;

// One app market button of the update screen.
public class AppStoreItem : MonoBehaviour
{
    public string apppackname;
}
