/*
 * Casts a ray along the object's up axis each physics step, moves a hit-point marker to where the
 * ray lands, and draws a line from the origin to that marker; ShowLaser shows or hides the line.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
	private LineRenderer lineRenderer;
	[SerializeField]
	private Transform LaserHitPoint;
    void Start()
    {
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.enabled = false;
		lineRenderer.useWorldSpace = true;
    }

    private void FixedUpdate()
    {
		RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up);
		LaserHitPoint.position = hit.point;
		Debug.DrawLine(transform.position, hit.point);

		lineRenderer.SetPosition(0, transform.position);
		lineRenderer.SetPosition(1, LaserHitPoint.position);
	}
	public void ShowLaser(bool show)
	{
		if (show) {
			lineRenderer.enabled = true;
		}
		else {
			lineRenderer.enabled = false;
		}
	}
}
