/*
 * Holds per-scene settings for sky, fog, ambient light, headlights, routes, spawn distances and
 * weather, and picks which finish marker to show.
 */
using UnityEngine;

public class City : MonoBehaviour {
	public int sky_id;

	public bool fog_enabled = false;
	public bool ambient_enabled = false;
	public bool headlights_on = false;

	public float fog_density = 0.001f;
	public Color fog_color = new Color(0.8f, 0.8f, 0.8f);
	public Color ambient_light = new Color (0.22f, 0.184f, 0.106f);
	public float light_intensity = 0.5f;

	public DrawWaypoints[] waypoints;

	public float spawn_minDist = 100f;
	public float spawn_maxDist = 250f;

	public bool rain = false;
	public bool snow = false;
	public bool finish_point_reverse = false;
	public GameObject finish_point_car, finish_point_truck;

	void Start()
	{
		// Only in freeride modes 0 and 2: vehicle_type 0 shows the car marker, any other the truck
		// one; other modes leave both as set in the scene.
		if (Level.freeride == 0 || Level.freeride == 2) {
			if (Level.vehicle_type == 0) {
				finish_point_car.SetActive (true);
				finish_point_truck.SetActive (false);
			} else {
				finish_point_car.SetActive (false);
				finish_point_truck.SetActive (true);
			}
		}
	}
}
