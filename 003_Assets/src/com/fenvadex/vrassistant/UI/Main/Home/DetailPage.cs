/*
 * On Awake, puts a texture loaded from Resources into the cover1 image; the state type holds one
 * cover URL that defaults to null.
 */
using Model.Response;
using UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Main.Home
{
    public class DetailPage : BasePage<DetailPageState>
    {
        public static readonly string Path = "/DetailPage";
        
        private RawImage _cover1; 
        
        protected override DetailPageState GetPageState()
        {
            return new DetailPageState();
        }

        private void Awake()
        {
            base.Awake();
            
            _cover1 = transform.Find("Image/cover1").GetComponent<RawImage>();
            // Resources.Load returns null when no asset is at that path, and the as-cast also
            // gives null for a non-Texture asset, which leaves the image without a texture.
            Texture texture= Resources.Load("Image/splb_headportrait@2x", typeof(Texture)) as Texture;
            _cover1.texture = texture;
        }

        public void OnPageStart()
        {
        }
    }

    public class DetailPageState
    {
        public string cover1Url { get; set; } = null;
    }
}
