/*
 * Creates an extra camera, copied from the main camera, that draws only character layers into a
 * screen rectangle on top of the main view and follows a target it is parented to.
 */
using UnityEngine;

public class HitNotifyCamera : MonoBehaviour {
	
	float x,y,width,height;
	Camera cam;
	Rect cameraRect;
	
	Transform target;
	
	// Use this for initialization
	void Start () {
		cam = gameObject.AddComponent<Camera>();
		cam.CopyFrom(Camera.main.GetComponent<Camera>());
		cam.depth = 1;
		
		// The rectangle is built once here, so SetRect must be called before Start to take effect.
		cameraRect = new Rect(x,y,width,height);
		
		cam.rect = cameraRect;
		cam.clearFlags = CameraClearFlags.Depth;
		cam.orthographicSize = 1;
		cam.cullingMask = (1 << LayerMask.NameToLayer("Characters")) | (1 << LayerMask.NameToLayer("CharactersOnUpPlatform") ) | (1 << LayerMask.NameToLayer("CharactersOnMidPlatform")) ;
		
		transform.localPosition = new Vector3(0,0,-10);
		transform.localScale = Vector3.one;
	}
	
	// Update is called once per frame
	void Update () {
		cam.rect = cameraRect;
	}
	
	public void SetRect(float posx,float posy,float w,float h){
		x = posx;
		y = posy;
		width = w;
		height = h;
	}
	
	public void SetTarget(Transform t){
		target = t;	
		transform.parent = target;
	}
}
