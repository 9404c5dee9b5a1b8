using UnityEngine;

/// <summary>
/// Draws a trail under the mouse or the first touch, adding one world-space vertex for each
/// movement sample.
/// </summary>
public class LinesHandler : MonoBehaviour {

	private LineRenderer lineRenderer;
	public Color c1 = Color.yellow;
	public Color c2 = Color.red;
	
	private int vertexCount = 0;
	private bool drawingLine;	
	
	void Start () {
		Debug.Log("Lines Start");	
		lineRenderer = gameObject.GetComponent<LineRenderer>();
		// The additive material is created fresh on each Start and is never destroyed here.
		lineRenderer.material = new Material (Shader.Find("Mobile/Particles/Additive"));
		lineRenderer.SetColors(c1, c2);
		lineRenderer.SetWidth(0.3f,0f);		
		lineRenderer.SetVertexCount(0);
		lineRenderer.sortingLayerName = "Front";
		// The high order on the Front layer draws the trail above other renderers on that layer.
		lineRenderer.sortingOrder = 6990;
	}

	void Update () {
		//if the mouse button is down
		//add another vertex to the line renderer where the mouse world position
			
		//mouse.
		if((Application.platform != RuntimePlatform.Android && Input.GetMouseButton(0))){
			// Adds points only while the mouse moves horizontally; purely vertical movement adds
			// none.
			if (Input.GetAxis("Mouse X") != 0f){
				if (!drawingLine){
					drawingLine = true;
					Debug.Log("Lines Down" + Input.mousePosition.x + " , " + Input.mousePosition.y);		
				}
				lineRenderer.SetVertexCount (++vertexCount);
				// Points are projected 15 units in front of the main camera.
				var screenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 15.0f);
				lineRenderer.SetPosition (vertexCount - 1, Camera.main.ScreenToWorldPoint(screenPoint));
				// Each point adds another collider placed at the object's own position, so they
				// pile up while drawing.
				var col = gameObject.AddComponent<BoxCollider>();
				col.transform.position = lineRenderer.transform.position;
				col.size = new Vector3(0.1f, 0.1f, 0.1f); // choose your own collider size		
			}			
		} else if((Application.platform != RuntimePlatform.Android && Input.GetMouseButtonUp(0))){
			// Releasing the mouse ends the stroke: the trail and its colliders are cleared.
			lineRenderer.SetVertexCount (0);
			vertexCount = 0;
			drawingLine = false;
			foreach (BoxCollider col in gameObject.GetComponents<BoxCollider>())
			{
				Destroy(col);
			}
		} else if(Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved) {
				lineRenderer.SetVertexCount (++vertexCount);
				// Uses mousePosition rather than touch.position; this relies on Unity mirroring
				// the first touch to the mouse position.
				var screenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 15.0f);
				lineRenderer.SetPosition (vertexCount - 1, Camera.main.ScreenToWorldPoint(screenPoint));
				var col = gameObject.AddComponent<BoxCollider>();
				col.transform.position = lineRenderer.transform.position;
				col.size = new Vector3(0.1f, 0.1f, 0.1f); // choose your own collider size		
			}
			else if (touch.phase == TouchPhase.Ended) {
				// The trail and its colliders are cleared when a touch ends, as when the mouse is released.
				lineRenderer.SetVertexCount (0);
				vertexCount = 0;
				BoxCollider[] oldcolliders = gameObject.GetComponents<BoxCollider>();
				foreach (BoxCollider col in oldcolliders) 
				{
					Destroy(col);				
				}
			}
		}
	}
}
