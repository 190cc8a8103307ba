/*
 * Instantiates the model prefab as a child during Awake, since the coroutine runs up to its first
 * yield at once.
 */
using System.Collections;
using UnityEngine;

namespace UI.Main
{
    public class ModelHolder : MonoBehaviour
    {
        public GameObject model;


        void Awake()
        {
            StartCoroutine(LoadModel());
        }

        IEnumerator LoadModel()
        {
            Instantiate(model, transform);
            yield return null;
        }
    }
}
