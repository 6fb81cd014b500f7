// Stand-in for hoMove, the path mover of a waypoint asset that no registry serves: a small working
// replacement. StartMove moves the transform from the first point along the path at the given
// speed, round and round, and a mover set to move on start starts itself; Stop halts it.
using UnityEngine;

public class hoMove : MonoBehaviour
{
	public Vector3[] points = new Vector3[0];
	public float speed = 5;
	public bool moveOnStart;
	private bool moving;
	private int next;
	
	void Start()
	{
		if(moveOnStart)
		{
			StartMove();
		}
	}

	public void StartMove()
	{
		if(points.Length == 0)
		{
			return;
		}
		transform.position = points[0];
		next = points.Length > 1 ? 1 : 0;
		moving = true;
	}

	public void Stop()
	{
		moving = false;
	}

	void Update()
	{
		if(!moving)
		{
			return;
		}
		Vector3 toNext = points[next] - transform.position;
		float step = speed * Time.deltaTime;
		if(toNext.magnitude <= step)
		{
			transform.position = points[next];
			next = (next + 1) % points.Length;
		}
		else
		{
			transform.position += toNext / toNext.magnitude * step;
		}
	}
}
