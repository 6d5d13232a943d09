/*
 * Records the body's path and drives it as a 2D player. Update samples position every 0.04 s (up
 * to 300 points) and latches Space presses, which FixedUpdate consumes to jump.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestRole : MonoBehaviour {

	private float m_timer = 0f;

	private float maxSpeed = 10f;
	private float jumpForce = 800f;

	private int maxDrawPoints = 300;

	private List<Vector3> drawPoints = new List<Vector3>();
	private float samepleSec = 0.04f;
	private bool m_jump = false;

	public List<Vector3> DrawPoints {
		get {
			return drawPoints;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_timer += Time.deltaTime;

		// Once the cap is reached the timer keeps growing, so a point is added right after
		// ClearDrawPoints.
		if( m_timer > samepleSec && drawPoints.Count < maxDrawPoints )
		{
			drawPoints.Add( transform.position );
			m_timer = 0f;
		}

		// Latched because GetKeyDown is true for one frame, which may run no FixedUpdate.
		if( Input.GetKeyDown( KeyCode.Space ) )
			m_jump = true;
	}

	void FixedUpdate()
	{
		float move = Input.GetAxis ("Horizontal");

		GetComponent<Rigidbody2D>().velocity = new Vector2 (move * maxSpeed, GetComponent<Rigidbody2D>().velocity.y); 

		if( m_jump )
		{
			m_jump = false;
			// Zeroing vertical velocity first makes each jump's height independent of current
			// falling speed.
			GetComponent<Rigidbody2D>().velocity = new Vector2( GetComponent<Rigidbody2D>().velocity.x, 0f );
			GetComponent<Rigidbody2D>().AddForce( new Vector2( 0f, jumpForce ) );
		}
	}

	public void ClearDrawPoints()
	{
		drawPoints.Clear();
	}
}
