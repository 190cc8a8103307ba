/*
 * Keeps a static list of IModule instances and forwards each lifecycle call to them in list order.
 * RegisterModules creates a new list holding one AndroidInterface and runs Init on it at once;
 * every forwarder returns early until that list exists. OnQuit calls Quit on each module and then
 * empties the list, so later forwarders loop over nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using PriteTo.StanderMobile.AndroidInterface;

public static class ModulesMgr
{
    public static void RegisterModules()
    {
        // Calling this again replaces the previous list without calling Quit on its modules.
        s_moduleList = new List<IModule>();
        //保持不销毁
        s_moduleList.Add(new AndroidInterface());       //Android端提供的接口获取，电量等



        OnInit();
    }

    public static void OnInit()
    {
        if (s_moduleList == null) return;
        foreach (IModule mod in s_moduleList)
        {
            mod.Init();
        }
    }

    /// <summary>
    /// 所有的模块的Start函数执行完以后会执行
    /// </summary>
    public static void OnAfterStart()
    {
        if (s_moduleList == null) return;
        foreach (IModule mod in s_moduleList)
        {
            mod.AfterStart();
        }
    }

    public static void OnQuit()
    {
        if (s_moduleList == null) return;
        foreach (IModule mod in s_moduleList)
        {
            mod.Quit();
        }
        s_moduleList.Clear();
    }
    public static void OnUpdate()
    {
        if (s_moduleList == null) return;
        foreach (IModule mod in s_moduleList)
        {
            mod.Update();
        }
    }

    public static void OnLateUpdate()
    {
        if (s_moduleList == null) return;
        foreach (IModule mod in s_moduleList)
        {
            mod.LateUpdate();
        }
    }

    public static void OnFixedUpdate()
    {
        if (s_moduleList == null) return;
        foreach (IModule mod in s_moduleList)
        {
            mod.FixedUpdate();
        }
    }

    public static void OnDrawGUI()
    {
        if (s_moduleList == null) return;
        foreach (IModule mod in s_moduleList)
        {
            mod.DrawGUI();
        }
    }

    private static List<IModule> s_moduleList;
}

/// <summary>
/// Base class with empty virtual hooks, so a module overrides only the calls it needs.
/// </summary>
public abstract class IModule
{

    public virtual void Init() { }
    public virtual void AfterStart() { }
    public virtual void Quit() { }
    public virtual void Update() { }
    public virtual void LateUpdate() { }
    public virtual void FixedUpdate() { }
    public virtual void DrawGUI() { }
}
