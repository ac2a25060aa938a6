/*
 * Animates a toggle switch from one switchFactor between 0 and 1: the handle (child 0) moves and
 * resizes, the background and handle colours blend, and the whole switch scales. Enable and
 * Disable set the direction and turn on Update, which advances the factor by unscaled time and
 * disables itself at either end. Disable(true) instead snaps straight to the off look.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiSwitch : MonoBehaviour {

	public float switchSpeed = 4;

	public Color switchOnBgColor;
	public Color switchOnHandleColor;
	public Color switchOffBgColor;
	public Color switchOffHandleColor;

	private RectTransform handleRectTrans;
	private Transform handleTrans;
	private Transform trans;

	public Vector2 disablePos;
	public Vector2 enablePos;

	public Vector2 size0;
	public Vector2 size1;

	public Vector3 transScale0;
	public Vector3 transScale1;

	public AnimationCurve animScaleFactor;

	private Rect rect;
	private Image bgImage;
	private Image handleImage;

	private bool initialised;

	
	/// <summary>
	/// Runs lazily on the first Enable or Disable and ends with a hard Disable, so the switch
	/// starts in its off look.
	/// </summary>
	void	Init()
	{
		trans = transform;
		handleTrans = transform.GetChild(0);
		handleRectTrans = handleTrans.GetComponent<RectTransform>();
		rect = handleRectTrans.rect;
		bgImage = GetComponent<Image>();
		handleImage = handleTrans.GetComponent<Image>();

		initialised = true;
		Disable(true);
	}

	private float switchFactor;
	public bool switchEnabled;

	void	Update()
	{
		if(switchEnabled)
		{
			// With switchSpeed 4 a full change takes 0.25 s; the last step may pass 0 or 1, and
			// the Vector2 and Color lerps clamp it to the end values.
			switchFactor += Time.unscaledDeltaTime * switchSpeed;
			if(switchFactor >= 1)
				enabled = false;
		}
		else
		{ 
			switchFactor -= Time.unscaledDeltaTime * switchSpeed;
			if(switchFactor <= 0)
				enabled = false;
		}
		rect.position = Vector2.Lerp(disablePos, enablePos, switchFactor);
		rect.size = Vector2.Lerp(size0, size1, animScaleFactor.Evaluate(switchFactor));

		handleRectTrans.localPosition = rect.position;
		handleRectTrans.sizeDelta = rect.size;

		handleImage.color = Color.Lerp(switchOffHandleColor, switchOnHandleColor, switchFactor);
		bgImage.color = Color.Lerp(switchOffBgColor, switchOnBgColor, switchFactor);
		trans.localScale = Vector3.Lerp(transScale0, transScale1, animScaleFactor.Evaluate(switchFactor));
	}

	public void	Enable()
	{
		if(!initialised)
			Init();
		switchEnabled = true;
		enabled = true;
	}
	public void	Disable(bool hard = false)
	{
		if(!initialised)
			Init();
		switchEnabled = false;
		if(hard)
		{
			rect.position = disablePos;
			rect.size = size0;
			handleRectTrans.localPosition = rect.position;
			handleRectTrans.sizeDelta = rect.size;
			handleImage.color = switchOffHandleColor;
			bgImage.color = switchOffBgColor;

			return;

		}
		else
			enabled = true;

	}

	public void	Switch()
	{
		if(switchEnabled)
			Disable();
		else
			Enable();
	}
}
