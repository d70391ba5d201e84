/*
 * Spawns traffic cars on one waypoint route around the truck. Go must be called first: it reads
 * the route from the container's children (reversed), sets the spawn distance band and car limit,
 * and enables LateUpdate. While under the limit, LateUpdate gathers two candidate waypoints in the
 * band whose direction of travel fits a random choice, picks one at random, and spawns there
 * unless it was one of the last three spawn points or a Traffic collider is within 15 units.
 * Spawned cars call DecreaseCars when removed.
 */
using UnityEngine;

public class AI_Traffic : MonoBehaviour {
	public GameObject waypointContainer;
	public GameObject truck;
	private bool go=false;
	public Transform[] waypoints;
	/// <summary>
	/// Live cars from this script; raised in Spawn and lowered by AI_Car through DecreaseCars.
	/// </summary>
	private int totalCars = 0;
	/// <summary>
	/// Candidate buffer with matching waypoint indices in pWNumber; pCounter counts entries and
	/// reaches 2 before a choice.
	/// </summary>
	private Transform[] possibleWaypoints;
	private int[] pWNumber;
	private int pCounter;
	/// <summary>
	/// Ring of the last three spawn waypoints; lCounter is the next slot to overwrite.
	/// </summary>
	private Transform[]  lastWaypoints;
	private int lCounter;
	private int maxCars = 2;

	private bool highway = false;
	private bool main_menu = false;
	private bool headlights_on = false;

	private float minimumDistance = 200f;
	private float maximumDistance = 350f;


	private bool closedTrack = true;

	/// <summary>
	/// waypointContainer is set before GetWaypoints, which needs it. highway overrides minDist and
	/// maxDist with 200 and 350.
	/// </summary>
	public void Go(GameObject m_waypointContainer, GameObject m_truck, float minDist, float maxDist, bool closed, bool hw, int mcars, bool mm, bool lights_on)
	{
		waypointContainer = m_waypointContainer;
		truck = m_truck;
		closedTrack = closed;
		GetWaypoints();
		possibleWaypoints = new Transform[3];
		lastWaypoints = new Transform[3];
		pWNumber = new int[3];
		minimumDistance = minDist;
		maximumDistance = maxDist;
		maxCars = mcars;
		main_menu = mm;
		headlights_on = lights_on;
		highway = hw;
		if (highway) {
			minimumDistance = 200f;
			maximumDistance = 350f;
		}
		go = true;
	}

	/// <summary>
	/// Compares positions with the first pCounter candidates only; false on any match.
	/// </summary>
	bool IsNotChoosen(Vector3 wayp)
	{
		bool result = true;
		if (pCounter > 0) {
			for (int i = 0; i < pCounter; i++) {
				if (wayp == possibleWaypoints [i].position) {
					result = false;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Compares by reference with all three slots; empty null slots never match a real transform.
	/// </summary>
	bool IsNotLast(Transform wayp)
	{
		bool result = true;
		for (int i = 0; i < lastWaypoints.Length; i++) {
			if(wayp == lastWaypoints[i])
				result = false;
		}

		return result;
	}

	void LateUpdate()
	{
		if (totalCars < maxCars && go) {
			for (int i = 0; i < waypoints.Length && totalCars < maxCars; i++) {
				Transform currentWay = waypoints [i];
				Transform nextWay;
				// The last waypoint pairs with itself, so both distances are equal and the strict
				// comparisons below always reject it.
				if (i + 1 <= waypoints.Length - 1) {
					nextWay = waypoints [i + 1];	
				} else {
					nextWay = waypoints [i];
				}


				if (currentWay != null && nextWay != null) {
					float distanceToCurrent = Vector3.Distance (truck.transform.position, currentWay.position);
					float distanceToNext = Vector3.Distance (truck.transform.position, nextWay.position);

					if (!main_menu) {
						// 0 or 1. On 0 the successor must be farther from the truck, on 1 nearer;
						// e.g. band 100–250, current 180, next 200, roll 0 qualifies.
						int spawnInFront = Random.Range (0, 2);
						float dToIgnore, dToConsider;
						if (spawnInFront == 0) {
							dToIgnore = distanceToNext;
							dToConsider = distanceToCurrent;
						} else {
							dToIgnore = distanceToCurrent;
							dToConsider = distanceToNext;
						}
						if (distanceToCurrent > minimumDistance && distanceToCurrent < maximumDistance && dToIgnore > dToConsider) {
							if(pCounter < 3 && IsNotChoosen(currentWay.position)){
								possibleWaypoints[pCounter] = currentWay;
								pWNumber[pCounter] = i;
								pCounter++;
							}
							// After two candidates, one is picked at random; if it fails either
							// check nothing spawns and both are dropped.
							if(pCounter == 2)
							{
								pCounter = 0;
								int randomWP = Random.Range(0,2);
								if(IsNotLast(possibleWaypoints[randomWP]) && !CheckSomethingNear(possibleWaypoints[randomWP])){
									Spawn(possibleWaypoints[randomWP], pWNumber[randomWP]);
									lastWaypoints[lCounter] = possibleWaypoints[randomWP];
									lCounter = (lCounter + 1) % 3;
								}
								// Fresh arrays clear old candidates so IsNotChoosen only sees the
								// new round.
								possibleWaypoints = new Transform[3];
								pWNumber = new int[3];
							}
						}
					} else {
						// Main-menu mode accepts only waypoints whose successor is nearer the
						// truck.
						if (distanceToCurrent > minimumDistance && distanceToCurrent < maximumDistance && distanceToNext < distanceToCurrent) {
							if (pCounter < 3 && IsNotChoosen (currentWay.position)) {
								possibleWaypoints [pCounter] = currentWay;
								pWNumber [pCounter] = i;
								pCounter++;
							}
							if (pCounter == 2) {
								pCounter = 0;
								int randomWP = Random.Range (0, 2);
								if (IsNotLast (possibleWaypoints [randomWP]) && !CheckSomethingNear (possibleWaypoints [randomWP])) {
									Spawn (possibleWaypoints [randomWP], pWNumber [randomWP]);
									lastWaypoints [lCounter] = possibleWaypoints [randomWP];
									lCounter = (lCounter + 1) % 3;
								}
								possibleWaypoints = new Transform[3];
								pWNumber = new int[3];
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// True when any collider within 15 units of the waypoint is tagged Traffic.
	/// </summary>
	bool CheckSomethingNear(Transform w)
	{
		bool result = false;
		Collider[] cols = Physics.OverlapSphere (w.position, 15f);
		for (int i = 0; i < cols.Length; i++) {
			if(cols[i].tag == "Traffic")
				result = true;
		}
		return result;
	}

	public void DecreaseCars()
	{
		totalCars--;
	}

	/// <summary>
	/// Returns before counting when pos is null. Aims the scene waypoint itself at the next one and
	/// spawns with that rotation, loading traffic0 to traffic5 from Resources at random. The car
	/// heads for number+1.
	/// </summary>
	void Spawn(Transform pos, int number)
	{
		if (pos == null)
			return;
		totalCars++;
		if (number + 1 < waypoints.Length) {
			pos.LookAt(waypoints[number+1]);
		}

		int random = Random.Range (0, 6);
		GameObject go = (GameObject)Instantiate (Resources.Load ("Vehicles/traffic/traffic" + random.ToString ()), pos.position, pos.rotation);
		AI_Car car = go.GetComponent <AI_Car>();
		car.trafficScript = this;
		car.closed = closedTrack;
		car.waypoints = waypoints;
		car.SetCurrentWaypoint (number + 1);
		car.truck = truck.transform;
		car.highway = highway;
		if (headlights_on)
			car.Lights (true);
		else
			car.Lights (false);
	}

	/// <summary>
	/// Returns a new array in reverse order: [a,b,c] gives [c,b,a]; the input is left as is.
	/// </summary>
	public Transform[] InvertWaypoints(Transform[] w)
	{
		Transform[] invert = new Transform[w.Length];
		int i = 0;
		for(int x = w.Length - 1; x >= 0; x--)
		{
			invert[i] = w[x];
			i++;
		}
		return invert;
	}

	/// <summary>
	/// GetComponentsInChildren includes the container's own transform first, hence one slot fewer
	/// and the offset of one. The result is reversed so cars drive the hierarchy backwards.
	/// </summary>
	void GetWaypoints()
	{
		Transform[] transforms = waypointContainer.GetComponentsInChildren<Transform>();

		waypoints = new Transform[transforms.Length-1];
		for (int i = 0; i < waypoints.Length; i++)
		{
			if (transforms[i + 1] != waypointContainer.transform)
			{
				waypoints[i] = transforms[i + 1];
			}
		}
		waypoints = InvertWaypoints (waypoints);
	}
}
