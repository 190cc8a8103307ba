using System.Collections.Generic;
using UnityEngine;

// The shared art of the OLD program's screens: placeholder cover, favourite/like icons and the play scenes' backgrounds.
public class ResourcesManager : MonoSingleton<ResourcesManager>
{
    public Texture noitem;
    public Texture collect;
    public Texture nocollect;
    public Texture like;
    public Texture nolike;
    public List<GameObject> bgSceneObjList = new List<GameObject>();
}
