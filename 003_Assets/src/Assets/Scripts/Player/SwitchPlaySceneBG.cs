/*
 * Swaps one additively loaded background scene under the play scene. AddLoadScene records the
 * target, then BGScenehandle locks the switch toggles and either loads the target at once or first
 * unloads the current one, whose completion callback starts the load. The load's completion
 * callback unlocks the toggles again.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SwitchPlaySceneBG : MonoBehaviour {
    public  string cureentbgscene;
    private string tobgscene;
    public List<Toggle> switchToggleArr = new List<Toggle>();

    void Awake() {
        Global.ligthisopen = false;
        if (Global.playSceneBG != null) {
            AddLoadScene(Global.playSceneBG);
        }
        
    }

   //添加加载场景
    public void AddLoadScene(string scenename) {

        // A request for the scene already recorded as current does nothing, even while it is still
        // loading, because AsyAddLoadScene records it when the load starts.
        if (cureentbgscene != null && cureentbgscene.Equals(scenename)) {
            return;
        }

        tobgscene = scenename;
     
            BGScenehandle();
      
    }


    // 场景处理
    private void BGScenehandle() {

        Debug.Log(" 加载BG场景处理  ");
        for (int i = 0; i < switchToggleArr.Count; i++)
        {
            // The toggles stay non-interactable until LoadProgress sees the load finish, so they
            // cannot start a second switch in the middle of one.
            switchToggleArr[i].interactable = false;
        }
   
        if (string.IsNullOrEmpty(cureentbgscene))
        {
            StartCoroutine(AsyAddLoadScene());
        }
        else
        {
            StartCoroutine(AsyUnLoadScene(true));
        }
       
    }

    private IEnumerator AsyAddLoadScene() {
        cureentbgscene = tobgscene;
        AsyncOperation asyncBG = SceneManager.LoadSceneAsync(tobgscene, LoadSceneMode.Additive);
        asyncBG.completed += LoadProgress;
        yield return asyncBG;
    }

    private IEnumerator AsyUnLoadScene(bool checkProgress)
    {
        AsyncOperation unload = SceneManager.UnloadSceneAsync(cureentbgscene);
        if (checkProgress) {
            // Only with checkProgress does the unload chain into loading tobgscene.
            unload.completed += UnloadProgress;
        }
        yield return unload;
    }

    private void UnloadProgress(AsyncOperation obj)
    {
        if(obj.progress>0.9f)
        StartCoroutine(AsyAddLoadScene());
    }

    private void LoadProgress(AsyncOperation obj)
    {
        // The toggles come back only when the finished operation reports progress above 0.9.
        if (obj.progress > 0.9f) {
            
            for (int i = 0; i < switchToggleArr.Count; i++)
            {
                switchToggleArr[i].interactable = true;
            }
            Debug.Log("  完成  切换背景");
        }
      }

}
