/*
 * Fades a UI Image's alpha between its show colour and transparent. The component enables itself
 * only while animating: Show and Hide record a start time and switch it on, and Update switches it
 * off once the target is reached. Public methods call Awake themselves when it has not run yet, so
 * they work before Unity awakens the object. Button interactivity follows the shown state, and
 * disableObjectOnHide also toggles the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiImageAnim : MonoBehaviour 
{
    public float speed = 0.5f;
	public float zakladka = 0.01f;
	public bool hideImmediatelyAtAwake = false;
	public bool disableObjectOnHide = false;
	
	public bool show = false;
	private float tmpTime = 0;
	private float deltaTime = 0;
	private Image image;
	private Button button;
	private Color showColor;
	private Color hideColor;
	/// <summary>
	/// Guards against setting up twice when a public method has already called Awake before Unity
	/// does.
	/// </summary>
	private bool awaked;

	void Awake()
	{
		if(awaked) return;

		image = GetComponent<Image>();
		button = GetComponent<Button>();
		awaked = true;
	
		showColor = image.color;
		hideColor = showColor;
		hideColor.a = 0;

		if(hideImmediatelyAtAwake) {

			image.color = hideColor;

			if(button) button.interactable = false;

			enabled = false;
			if(disableObjectOnHide) gameObject.SetActive(false);

			image.enabled = false;
		
		}
		// Awake always leaves the component disabled, so nothing animates until Show or Hide is
		// called.
		enabled = false;
	}

	public void SetColor(Color newShowColor)
	{
		if(!awaked) Awake();

		showColor = newShowColor;
		hideColor = showColor;
		hideColor.a = 0;

		// The new colour is applied at once, with alpha matching the current state.
		if(show) {
			image.color = showColor;
		} else {
			image.color = hideColor;			
		}
	}

	public void Show()
	{
		if(!awaked) Awake();

		if(button) button.interactable = true;
		tmpTime = Time.realtimeSinceStartup;
		show = true;
		enabled = true;
		image.enabled = true;

		if(disableObjectOnHide) {
			gameObject.SetActive(true);
		}
	}

	public void ShowWithoutAnim() {
		if(!awaked) Awake();

		if(button) button.interactable = true;
		show = true;
		image.color = showColor;		
		image.enabled = true;

		if(disableObjectOnHide) {
			gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		if(!awaked) Awake();

		if(button) button.interactable = false;
		tmpTime = Time.realtimeSinceStartup;
		show = false;
		enabled = true;
	}

	public void HideImmediately()
	{
		if(!awaked) Awake();

		if(button) button.interactable = false;
		show = false;
		image.color = hideColor;
		image.enabled = false;
		enabled = false;
		
		if(disableObjectOnHide) {
			gameObject.SetActive(false);
		}
	}

	void Update () 
	{		
		// Real time since Show or Hide, used directly as the lerp factor. At speed 0.5 it reaches
		// 1 after 2 s, for example 0.5 after 1 s. Because each frame lerps from the current
		// colour, the fade converges well before that.
		deltaTime = Time.realtimeSinceStartup - tmpTime;
	
		if(show)
		{		
			// Within 0.03 alpha of the target, the fade snaps to the target and the component
			// stops updating.
			if(Mathf.Abs(showColor.a - image.color.a) > 0.03f)
			{
				image.color = Color.Lerp(image.color, showColor, deltaTime * speed);
			}
			else
			{
				image.color = showColor;
				if(button) button.interactable = true;
				enabled = false;
			}		
		}
		else
		{
			if(Mathf.Abs(hideColor.a - image.color.a) > 0.03f)
			{
				image.color = Color.Lerp(image.color, hideColor, deltaTime * speed);
			}
			else
			{
				image.color = hideColor;
				image.enabled = false;
				if(button) button.interactable = false;
				enabled = false;
				if(disableObjectOnHide) {
					gameObject.SetActive(false);
				}
			}					
		}
	}
}
