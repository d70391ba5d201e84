/*
 * Marks a route object with loop, highway, truck and car-limit settings; TraficProba reads closed
 * and max_cars.
 */
using UnityEngine;

public class DrawWaypoints : MonoBehaviour {
	public bool closed = false;
	public bool Highway = false;
	public bool AllowTrucks = false;
	public int max_cars = 3;
}
