/*
 * Scales the canvas and sets its camera's orthographic size so at least MinWidth by MinHeight
 * canvas units show, then fits the RectTransform to that view.
 */
using UnityEngine;


[ExecuteInEditMode]
public class CanvasScalerAdjust : MonoBehaviour 
{
	public float Scale = 0.01f;
	public float MinWidth = 768;
	public float MinHeight = 1280;
	
	void ResetCamera()
	{		
		Camera camera = GetComponent<Canvas>().worldCamera;		
		transform.localScale = Vector3.one * Scale;
		Vector2 visual_origin_size = camera.ViewportToWorldPoint(new Vector2(1, 1)) - camera.ViewportToWorldPoint(new Vector2(0,0));		
		// Visible canvas units per unit of orthographic size; at aspect 0.5 this is 100 by 200, so
		// the next line picks max(7.68, 6.4).
		visual_origin_size /= camera.orthographicSize * Scale;
		camera.orthographicSize = Mathf.Max(MinWidth / visual_origin_size.x, MinHeight / visual_origin_size.y);		
		visual_origin_size = camera.ViewportToWorldPoint(new Vector2(1, 1)) - camera.ViewportToWorldPoint(new Vector2(0,0));
		visual_origin_size /= Scale;
		visual_origin_size.x = (int)(visual_origin_size.x + 0.5f);
		visual_origin_size.y = (int)(visual_origin_size.y + 0.5f);
		GetComponent<RectTransform>().sizeDelta = visual_origin_size;
	}

	void Awake () 
	{
		ResetCamera();
	}
}
