using UnityEngine;
using UnityEngine.UI;

namespace Login
{
    /// <summary>
    /// 文本内容的小X表情
    /// </summary>
    public class TextClearButton : MonoBehaviour
    {
        [SerializeField] public InputField targetTextField; //表明名，到时候将这些小X都绑定到具体的文本输入框
        
        
        // Start is called before the first frame update
        void Start()
        {
            transform.gameObject.SetActive(false);
        }
    }
}
