/*
 * When Level.freeride is 0, crossing a linie_continua trigger pops a warning. Crossing a
 * no_blinker_hw trigger pops praise if either blinker is on, and a warning if neither is.
 */
using UnityEngine;

public class LinieContinua : MonoBehaviour 
{
	public Vehicle vehicle;
	
	void OnTriggerEnter(Collider col)
	{
		if(Level.freeride==0)
		{

		if(col.tag=="linie_continua")
		{
			vehicle.main.PopupXP("Solid Line Crossing!",0,-100);
		}
		if(col.tag=="no_blinker_hw")
		{
			if(!vehicle.leftBlinkers && !vehicle.rightBlinkers)
			{
				vehicle.main.PopupXP("No Blinker Usage!",0,-10);
			}
			else
			{
				vehicle.main.PopupXP("Good Blinker Usage!",1,10);
			}
		}
		}
	}
}
