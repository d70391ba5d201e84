/*
 * Turns a palette index, such as the mod color chosen for the car body, into a fixed RGB Color.
 */
using UnityEngine;

public class ColorCode : MonoBehaviour 
{
	public static Color GetColor(int col)
	{
		// Any index outside 0 to 10, negatives included, falls through every branch and returns
		// this black.
		Color c = new Color(0, 0, 0);
		
		// For example, index 7 yields (1, 1, 0.2).
		if (col == 0)
		c = new Color(0.8f, 0, 0);			// red
		else if (col == 1)
		c = new Color(0, 0.8f, 0);			// green
		else if (col == 2)
		c = new Color(0, 0, 0.8f);			// blue
		else if (col == 3)
		c = new Color(0.0f, 0.1f, 0.8f);	// light blue
		else if (col == 4)
		c = new Color(0.05f,0.05f, 0.05f);	// black
		else if (col == 5)
		c = new Color(1, 1, 1);				// white
		else if (col == 6)
		c = new Color(0.4f, 0.2f, 0);		// brown
		else if (col == 7)
		c = new Color(1, 1, 0.2f);			// yellow
		else if (col == 8)
		c = new Color(1, 0.4f, 0);			// orange
		else if (col == 9)
		c = new Color(1, 0.6f, 1);			// pink
		else if (col == 10)
		c = new Color(0.5f,0.5f,0.5f);			// grey
		
		return c;
	}
}
