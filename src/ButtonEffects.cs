/*
 * Gives a UI button pressed-state feedback by tinting an image, shrinking a shadow offset and
 * scaling a transform while the pointer is held, and plays a click sound through AudioManager on
 * click. Awake records each optional target's original color, shadow distance and scale, which
 * Restore puts back. m_down tracks a press in progress, so leaving and re-entering the button
 * while held turns the pressed look off and on again. While not pressed, Update keeps the tint in
 * step with the Button's interactable flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[SelectionBase]
public class ButtonEffects : MonoBehaviour,
    IPointerDownHandler,
    IPointerUpHandler,
    IPointerEnterHandler,
    IPointerExitHandler
{
    [Header("Color")]
    [SerializeField]
    private Image       m_colorTarget;
    [SerializeField]
    private Color       m_downColor;
    [SerializeField]
    private Color       m_nonInteractableColor;

	[Header("Shadow")]
	[SerializeField]
	private Shadow      m_shadowTarget;
    [SerializeField]
    private float       m_downShadowEffectDistanceScale = 0.5f;

    [Header("Scale")]
    [SerializeField]
    private Transform   m_scaleTarget;
    [SerializeField]
    private float       m_downScaleScale = 0.95f;

    [Header("Sound")]
    [SerializeField]
    private string      m_buttonClick;

    private Button      m_button;
    private Vector2     m_originalShadowEffectDistance;
    private Color       m_originalColor;
    private Vector3     m_originalScale;
    /// <summary>
    /// Set on pointer down and cleared on pointer up; Enter and Exit react only while it is true,
    /// and Update leaves the color alone while it is true.
    /// </summary>
    private bool        m_down;

    public void OnPointerDown(PointerEventData data)
    {
        ApplyDown();
        m_down = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        Restore();
        m_down = false;
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (m_down)
        {
            ApplyDown();
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (m_down)
        {
            Restore();
        }
    }

    void Awake()
    {
        if (m_colorTarget)
        {
            m_originalColor = m_colorTarget.color;
        }

		if (m_shadowTarget)
		{
			m_originalShadowEffectDistance = m_shadowTarget.effectDistance;
		}

        if (m_scaleTarget)
        {
            m_originalScale = m_scaleTarget.localScale;
        }

        // Assumes a Button on this same object; ApplyDown, Restore and Update all read it, and its
        // click runs OnClick.
        m_button = transform.GetComponent<Button>();
        m_button.onClick.AddListener(OnClick);
    }

    void Update()
    {
        if (m_colorTarget && !m_down)
        {
            if (m_button.interactable)
            {
                m_colorTarget.color = m_originalColor;
            }
            else
            {
                m_colorTarget.color = m_nonInteractableColor;
            }
        }
    }

    void ApplyDown()
    {
        // A disabled Button component skips the pressed look, but Restore still runs on release.
        if (!m_button.enabled)
        {
            return;
        }

        if (m_colorTarget)
        {
            m_colorTarget.color = m_downColor;
        }

		if (m_shadowTarget)
		{
			// With the default scale 0.5, an original offset of (2, -2) becomes (1, -1) while
			// pressed.
			m_shadowTarget.effectDistance = m_originalShadowEffectDistance * m_downShadowEffectDistanceScale;
		}

        if (m_scaleTarget)
        {
            m_scaleTarget.localScale = m_originalScale * m_downScaleScale;
        }
    }

    void Restore()
    {
        if (m_colorTarget)
        {
            // Picks the resting color from the current interactable flag, matching what Update
            // would set.
            m_colorTarget.color = m_button.interactable ? m_originalColor : m_nonInteractableColor;
        }

		if (m_shadowTarget)
		{
			m_shadowTarget.effectDistance = m_originalShadowEffectDistance;
		}

        if (m_scaleTarget)
        {
            m_scaleTarget.localScale = m_originalScale;
        }
    }

    void OnClick()
    {
        if (!Singleton<AudioManager>.HasInstance())
        {
            return;
        }

        // Without a clip name the ClickNormal sound is played.
        if (!string.IsNullOrEmpty(m_buttonClick))
        {
            Singleton<AudioManager>.Get.Play(m_buttonClick);
        }
        else
        {
            Singleton<AudioManager>.Get.Play("ClickNormal");
        }
    }
}
