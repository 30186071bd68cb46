/*
 * Fades the sprite shown by the nested sequence under this item's current child to full opacity
 * over one second.
 */
using DG.Tweening;
using EduUtils.Visual;
using UnityEngine;

public class TraditionalItemController : MonoBehaviour
{
	public ObjectSequence thisSequence;
	
	public void FadeIn()
	{
		thisSequence.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 1).SetEase(Ease.Linear);
	}
}
