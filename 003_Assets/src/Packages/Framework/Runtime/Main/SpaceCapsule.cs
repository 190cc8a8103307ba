/*
 * Shows the Planet2 child only while no skybox theme name is set, rechecking on each theme change
 * while enabled and once per enable.
 */
using Network;
using UI.Main.Utils;
using UnityEngine;

namespace UI.Main
{
	public class SpaceCapsule : MonoBehaviour
	{
		private GameObject _earth;
		private CallBack _callBack;

		public void Awake()
		{
			_earth = transform.Find("Planet2").gameObject;
			_callBack = () =>
			{
				var name = ThemeUtils.GetSkyBoxName();
				_earth.SetActive(string.IsNullOrEmpty(name));
			};
		}

		private void OnEnable()
		{
			ThemeUtils.AddThemeChangeCallBack(_callBack);
			_callBack.Invoke();
		}

		private void OnDisable()
		{
			ThemeUtils.RemoveThemeChangeCallBack(_callBack);
		}
	}
}
