using UnityEngine;

/// <summary>
/// Walks its object at a walking pace from one point of its path to the next, and round again.
/// </summary>
public class iMove : MonoBehaviour
{
	public Transform[] path;
	public float speed = 1.4f;	// m/s
	int next = 0;
	bool stopped = false;

	void Update()
	{
		if (stopped || path.Length == 0)
			return;

		Vector3 to = path[next].position - transform.position;
		float step = speed * Time.deltaTime;
		if (to.magnitude <= step)
		{
			transform.position = path[next].position;
			next = (next + 1) % path.Length;
		}
		else
		{
			transform.position += to.normalized * step;
			transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
		}
	}

	public void Stop()
	{
		stopped = true;
	}
}
