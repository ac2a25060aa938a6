/*
 * Group of child pieces, each carrying a SpriteRenderer and a Rigidbody2D. Init must be called
 * first, because it caches each child, its start position and its components, which SetSprite and
 * Reset rely on.
 */
using UnityEngine;

public class GameOverParticle : MonoBehaviour {
	
	[HideInInspector] public Transform trans;
	SpriteRenderer[] sprites;
	Vector3[] startLocalPos;
	Transform[] childs;
	Rigidbody2D[] childsRigid;

	public void Init() {
		trans = transform;
		childs = new Transform[trans.childCount];
		startLocalPos = new Vector3[childs.Length];
		sprites = new SpriteRenderer[childs.Length];
		childsRigid = new Rigidbody2D[childs.Length];
		for(int i=0; i<childs.Length; ++i) {			
			childs[i] = trans.GetChild(i);
			startLocalPos[i] = childs[i].localPosition;
			sprites[i] = childs[i].GetComponent<SpriteRenderer>();
			childsRigid[i] = childs[i].GetComponent<Rigidbody2D>();
			// Every child must carry a Rigidbody2D, or this line fails.
			childsRigid[i].interpolation = RigidbodyInterpolation2D.Interpolate;
		}
	}

	public void SetSprite(Sprite sprite) {
		for(int i=0; i<sprites.Length; ++i) {
			sprites[i].sprite = sprite;
		}		
	}

	public void Reset() {
		for(int i=0; i<childs.Length; ++i) {
			// Motion is cleared before positions are restored, so the pieces rest at their start
			// layout.
			childsRigid[i].velocity = Vector2.zero;
			childsRigid[i].angularVelocity = 0;
			childs[i].localPosition = startLocalPos[i];
		}
	}
}
