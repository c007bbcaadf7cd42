/*
 * Shows the tips canvas when the scene starts and hides it five seconds later.
 */
using System.Collections;
using UnityEngine;

public class Tips : MonoBehaviour
{
	[SerializeField]
	private Canvas tips;
	void Start()
    {
		tips.enabled = true;
		StartCoroutine(CloseTips());
	}

	private IEnumerator CloseTips()
	{
		yield return new WaitForSeconds(5);
		tips.enabled = false;
	}
}
