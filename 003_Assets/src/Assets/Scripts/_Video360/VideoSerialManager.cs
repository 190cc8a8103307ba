using UnityEngine;

// The episode list of a TV series in the play scene's detail panel (PlaySceneVideoDetail turns it on for series).
public class VideoSerialManager : MonoBehaviour
{
}
