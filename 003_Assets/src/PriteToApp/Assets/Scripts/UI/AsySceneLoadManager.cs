/*
 * Holds async scene-load operations as a singleton so other scenes can reach them. Each property
 * setter stores the operation and turns off its allowSceneActivation, so an assigned scene
 * finishes loading but stays inactive until a caller sets it back to true, as AppUpdateSceneUIMgr
 * does for MainSceneload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AsySceneLoadManager : MonoSingleton<AsySceneLoadManager>
{
    AsyncOperation appupdateSceneload;
    AsyncOperation mainSceneload;
    AsyncOperation playImageSceneload;
    AsyncOperation playIMAXSceneload;
    AsyncOperation play180Sceneload;
    AsyncOperation play360Sceneload;
    public AsyncOperation AppupdateSceneload {
        get
        {
            return appupdateSceneload;
        }
        set
        {
            appupdateSceneload = value;
            value.allowSceneActivation = false;
        }
    }
    public AsyncOperation MainSceneload {
        get
        {
            return mainSceneload;
        }
        set
        {
            mainSceneload = value;
            value.allowSceneActivation = false;
        }
    }
    public AsyncOperation PlayImageSceneload {
        get
        {
            return playImageSceneload;
        }
        set
        {
            playImageSceneload = value;
            value.allowSceneActivation = false;
        }
    }
    /// <summary>
    /// As an iterator returning IEnumerable, it starts the load only when enumerated, and then
    /// yields the load operation once.
    /// </summary>
    public IEnumerable AsyLoadScene(string name)
    {
        yield return SceneManager.LoadSceneAsync(name);
    }
}
