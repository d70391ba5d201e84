/*
 * At start, adds one AI_Traffic per route object, using this object as the truck, a 100–250 spawn
 * band, and each route's closed and max_cars.
 */
using UnityEngine;

public class TraficProba : MonoBehaviour {

	public GameObject[] waypoints;

	void Start () {
		for(int i = 0; i < waypoints.Length; i++){
			DrawWaypoints route = waypoints[i].GetComponent<DrawWaypoints>();
			gameObject.AddComponent<AI_Traffic>().Go(waypoints[i], gameObject, 100f, 250f, route.closed, false, route.max_cars, false, false);
		}
	}
}
