using UnityEngine;
using System.Collections.Generic;

public static class CustomInput 
{
	// create a dictionary for each AXIS managed by the NGUI joysticks
	private static Dictionary<string, float> inputs = new Dictionary<string, float>(); 

	// gets the proper value to set the car properties for each axis
	public static float GetAxis(string _axis) 
	{
		// An unknown axis is added at 0, so reading a new name never throws and the dictionary
		// only grows.
		if (!CustomInput.inputs.ContainsKey (_axis)) 
		{
			CustomInput.inputs.Add (_axis, 0.0f);
		}

		return CustomInput.inputs [_axis];
	}

	// set the gameplay input value with whatever is being touched on mobile screen
	public static void SetAxis(string _axis, float _value) 
	{
		if (!CustomInput.inputs.ContainsKey (_axis)) 
		{
			CustomInput.inputs.Add (_axis, 0.0f);
		}

		CustomInput.inputs [_axis] = _value;
	}
}
