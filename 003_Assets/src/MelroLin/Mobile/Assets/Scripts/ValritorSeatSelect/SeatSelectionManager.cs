/*
 * Highlights the chair the pointer ray rests on. On a button release while a highlighted chair is
 * still under the ray, it moves the player to a point offset from that chair. Each frame, Update
 * reads the ray target from the GVR raycast or SDKGlobalManager.hit and swaps seat and backrest
 * materials between normal and select. It keeps the current chair in curobj.
 */
using UnityEngine;

public class SeatSelectionManager : MonoBehaviour
{
    public Material chair;
    public Material selecet;
    public Material chairbackrest;
    public Material selecetbackrest;
    MeshCollider meshCollider;
    MeshRenderer chairmeshRenderer;
    MeshRenderer backrestmeshRenderer;
    GameObject curobj;
    GameObject currayobj;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Parses text such as "(1.5, 2, 3)" by turning brackets into spaces and splitting on commas;
    /// float.Parse uses the current culture and throws on non-numeric parts, and fewer than three
    /// parts throws too.
    /// </summary>
    public static Vector3 Parse(string str)
    {
        str = str.Replace("(", " ").Replace(")", " ");
        string[] parm = str.Split(new char[] { ',' });
        return new Vector3(
            float.Parse(parm[0]),
            float.Parse(parm[1]),
            float.Parse(parm[2])
        );
    }

    // Update is called once per frame
    void Update()
    {
        if (MonoSingleton<SDKGlobalManager>.Instance.sdkDefaultModel.ToString().Contains("GVR"))
        {
            currayobj = SDKGlobalManager.GVRRaycast.gameObject;
        }
        else
        {
            currayobj = SDKGlobalManager.hit.transform != null ? SDKGlobalManager.hit.transform.gameObject : null;
        }

        // Only objects whose name contains "chair" count; a newly hit chair is highlighted one
        // frame later, because the first frame only records its renderers.
        if (currayobj != null && currayobj.name.Contains("chair"))
        {
            if (curobj == currayobj)
            {
                // Highlight state is read from the material name containing "select", so the
                // selecet material's name must contain that text.
                if (chairmeshRenderer.material.name.Contains("select"))
                {
                    if (meshCollider != null && MonoSingleton<SDKGlobalManager>.Instance.isButtonUp)
                    {
                        Vector3 tmep = meshCollider.transform.position;
                        // The player goes 0.6 along z and 1.3 up in y from the chair collider's
                        // position.
                        tmep.z += 0.6f;
                        tmep.y += 1.3f;
                        MonoSingleton<SDKGlobalManager>.Instance.SetPlayerPositon(tmep);
                    }
                }
                else
                {
                    chairmeshRenderer.material = selecet;
                    backrestmeshRenderer.material = selecetbackrest;
                }
            }
            else
            {
                if (chairmeshRenderer != null && chairmeshRenderer.material.name.Contains("select"))
                {
                    chairmeshRenderer.material = chair;
                    backrestmeshRenderer.material = chairbackrest;
                }
                curobj = currayobj;
                meshCollider = curobj.GetComponent<MeshCollider>();
                chairmeshRenderer = curobj.GetComponent<MeshRenderer>();
                // The backrest renderer comes from a sibling named "chair005 1", which must exist
                // under the chair's parent.
                backrestmeshRenderer = curobj.transform.parent.Find("chair005 1").GetComponent<MeshRenderer>();

            }
        }
        else
        {
            // When the ray leaves chairs, the highlight is reset and the chair is forgotten.
            if (curobj != null && chairmeshRenderer.material.name.Contains("select"))
            {
                chairmeshRenderer.material = chair;
                backrestmeshRenderer.material = chairbackrest;
                curobj = null;
            }
        }

    }


}
