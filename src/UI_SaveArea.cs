/*
 * Parks the save area off to the side, hidden, with a slide-in tween kept in ani.
 */
using UnityEngine;
using DG.Tweening;

public class UI_SaveArea : MonoBehaviour {

	internal Tween ani;

	public void Initialize(){
		gameObject.SetActive (false);
		transform.localPosition = new Vector3 (500, transform.localPosition.y, 0);
		// The start callback makes the area visible as it slides from x 500 to x 270.
		ani = transform.DOLocalMoveX (270, 0.5f).SetEase (Ease.InOutQuad).OnStart (() => {
			gameObject.SetActive (true);
		}).OnComplete (()=>{
			gameObject.SetActive(true);
		});
	}

	public void ResetData(){
		gameObject.SetActive (false);
	}
}
