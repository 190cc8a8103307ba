/*
 * Maps instance IDs to weak references, so objects recorded while the scene is serialized can be
 * fetched again by ID. getManagerInstance attaches the component lazily, while playing, to the
 * object named "EVDELIACamera", and logs and quits if that object is missing; outside play mode it
 * returns null. addGameObject stores each ID once and returns it whether or not the ID was new.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GALBENIX {
    public class EVDELIAGameObjectManager : MonoBehaviour {

        // TAG
        private static readonly string TAG = "Unity_EVDELIAGameObjectManager";

        private Dictionary<int, WeakReference> gameobjectTable = new Dictionary<int, WeakReference>();

        // instance
        private static EVDELIAGameObjectManager _instance = null;

        internal static EVDELIAGameObjectManager getManagerInstance()
        {
            // if is null then find it from camera object
            if(_instance == null && Application.isPlaying)
            {
                GameObject cameraObj = GameObject.Find("EVDELIACamera");
                if(cameraObj != null)
                {
                   _instance = cameraObj.AddComponent<EVDELIAGameObjectManager>();
                }else
                {
                   EVDELIALogCore.LOGE(TAG, "can't find EVDELIACamera, must be some error");
                   Application.Quit();
                }
            }
            return _instance;
        }

        // add game object weak reference
        internal int addGameObject(GameObject gb)
        {
            int instanceID = gb.GetInstanceID();
            if(gameobjectTable.ContainsKey(instanceID))
            {
                return instanceID;
            }
            gameobjectTable.Add(instanceID,new WeakReference(gb));
            return instanceID;

        }

        // get game object for this id
        internal GameObject getGameObject(int instanceId)
        {
            WeakReference wr = null;
            // If the target has been collected, or is a destroyed Unity object that Unity's ==
            // treats as null, the entry is dropped and the returned value compares equal to null.
            if(gameobjectTable.TryGetValue(instanceId, out wr) && wr != null)
            {
                GameObject gameobject=wr.Target as GameObject;
                if(gameobject == null)
                {
                    gameobjectTable.Remove(instanceId);
                }
                return gameobject;
            }
            return null;
        }
    }
}
