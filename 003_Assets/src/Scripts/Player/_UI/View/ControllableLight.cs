/*
 * Makes a light and its glow follow the shared brightness value held by LightControl. Awake caches
 * the Light, an optional Spot child with its emission colour and glow particle colour, and this
 * object's renderer. It then builds one delegate that applies a brightness value to all of them.
 * OnEnable registers that delegate with LightControl and applies the current LightValue at once,
 * and OnDisable removes it again.
 */
using UI.Player.New.Control;
using UnityEngine;

namespace UI.Player.New.View
{
    // 光源中的光环亮度控制
    public class ControllableLight : MonoBehaviour
    {
        private Light _light;
        private LightControl.LightValueChange _lightValueChange;
        private Transform _spot;
        private MeshRenderer _spotMeshRenderer;
        private MeshRenderer _meshRenderer;
        private Color _originalColor;
        private Color _originalParticleColor;
        private ParticleSystem _particle00;
        private ParticleSystem _particle01;

        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");

        private void Awake()
        {
            _light = GetComponent<Light>();
            _spot = transform.Find("Spot");
            if (_spot != null)
            {
                _spotMeshRenderer = _spot.GetComponent<MeshRenderer>();
                // 获取原色
                _originalColor = _spotMeshRenderer.material.GetColor(EmissionColor);
                _particle00 = _spot.Find("LightGlow00").GetComponent<ParticleSystem>();
                _particle01 = _spot.Find("LightGlow01").GetComponent<ParticleSystem>();
                if (_particle00 != null)
                {
                    _originalParticleColor = _particle00.main.startColor.color;
                }
            }

            _meshRenderer = transform.GetComponent<MeshRenderer>();
            // The brightness value is used directly as the light intensity and as the alpha of
            // each emission and particle colour, while the stored original RGB is kept. For
            // example, 0.7 yields intensity 0.7 and colours with alpha 0.7.
            _lightValueChange = delegate(float s1)
            {
                // 当设置为0时，表示关闭灯
                _light.intensity = s1;
                if (_spot != null)
                {
                    _spotMeshRenderer.material.SetColor(EmissionColor,
                        new Color(_originalColor.r, _originalColor.g, _originalColor.b, s1));

                    // 设置粒子系统的颜色
                    if (_particle00 != null)
                    {
                        SetParticleColor(_particle00, s1);
                    }

                    if (_particle01 != null)
                    {
                        SetParticleColor(_particle01, s1);
                    }
                }

                if (_meshRenderer != null)
                {
                    // This object's own renderer gets a black emission colour, so only its alpha
                    // varies.
                    _meshRenderer.material.SetColor(EmissionColor, new Color(0, 0, 0, s1));
                }
            };
            _light.intensity = LightControl.LightValue;
        }

        /// <summary>
        /// Both glow systems are coloured from the colour read from LightGlow00 in Awake, with the
        /// alpha replaced by the brightness value.
        /// </summary>
        private void SetParticleColor(ParticleSystem particle, float s1)
        {
            Color particle01Color =
                new Color(_originalParticleColor.r, _originalParticleColor.g, _originalParticleColor.b, s1);
            // 设置时必须更新main的值
            ParticleSystem.MainModule main = particle.main;
            main.startColor = new ParticleSystem.MinMaxGradient(particle01Color);
        }

        // 控制类改变时自动调用
        private void OnEnable()
        {
            LightControl.AddListener(_lightValueChange);
            _lightValueChange(LightControl.LightValue);
        }

        private void OnDisable()
        {
            LightControl.RemoveListener(_lightValueChange);
        }
    }
}
