/*
 * A name-and-flag label that starts hidden; InitLabel fills it in, moves it 0.2 along z and places
 * its background according to the text width.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerLabel : MonoBehaviour {

	public TextMesh text;
	public SpriteRenderer flagRenderer;
	public Transform bgSprite;

	void	Awake()
	{

		Disable();
	}

	public void	InitLabel(string name, Sprite sprite, Vector3 pos)
	{
		pos.z += 0.2f;
		text.text = name;
		flagRenderer.sprite = sprite;
		transform.position = pos;

		Vector3 p = bgSprite.localPosition;
		p.x = -7.7f + GetWidth(text);
		bgSprite.localPosition = p;
		
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Sums the advance of each character the font has, skipping missing ones, then scales the
	/// total by characterSize * 0.1.
	/// </summary>
	public static float GetWidth(TextMesh mesh){
		float width = 0;
		string txt = mesh.text;

		for(int i=0; i<txt.Length; i++)
		{
			CharacterInfo characterInfo;
			char c = txt[i];
			if(mesh.font.GetCharacterInfo(c,out characterInfo, mesh.fontSize, mesh.fontStyle)){
				width += characterInfo.advance;
			}
		}
		return (width * mesh.characterSize * 0.1f);
	}

	public void	Disable()
	{
		gameObject.SetActive(false); 
	}
}
