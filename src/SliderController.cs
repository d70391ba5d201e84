/*
 * Turns one NGUI slider into a combined throttle, brake and gear selector for the vehicle, with
 * 0.25 as the rest point. Press and drag messages from the slider, its background and its
 * foreground all go to PressSlider and ChangeSlider, which write the static VehicleController.gas
 * and main.vController.brakeValue. Releasing snaps the slider back to 0.25 and clears both.
 */
using UnityEngine;

public class SliderController : MonoBehaviour {

	public MainGameplay main;
	public UISlider slider;

	void OnPress(bool isDown){
		PressSlider (isDown);
	}

	void OnDrag(){

		ChangeSlider ();
	}

	void OnPressBackground(bool isDown){

		PressSlider (isDown);
	}

	void OnDragBackground(){

		ChangeSlider ();
	}

	void OnPressForeground(bool isDown){
		PressSlider (isDown);
	}

	void OnDragForeground(){
		ChangeSlider ();
	}

	void PressSlider(bool isDown){


		if (!isDown) {
			slider.value = 0.25f;
			VehicleController.gas = 0;

			main.vController.brakeValue = 0;
			return;
		}

		ChangeSlider ();

	}

	void ChangeSlider(){


		if (slider.value > 0.25f) {

			if (main.vController.vehicleSpeed > 0.1f) {

			

				if(main.vController.drivetrain.gear>1){

					main.vController.brakeValue = 0;

					// Speed cap: with sliderValue 0.8, gas is cut once vehicleSpeed reaches 40.
					if(slider.value >= 0.35f && main.vController.vehicleSpeed >= slider.sliderValue*50f){
						VehicleController.gas = 0;
					}
					else{

					VehicleController.gas = slider.value;
					
					}
				}else{

					main.vController.brakeValue =1;
					VehicleController.gas = 0;
				}
				return;
			} else {
				// Nearly stopped: shift into a forward gear first, then apply a fixed 0.7 gas.
				if (main.vController.drivetrain.gear < 2) {

					main.vController.GearForward ();
				}

				main.vController.brakeValue = 0;
				VehicleController.gas = 0.7f;
				return;
			}
		} else if (slider.value < 0.25f) {
			


			if (main.vController.vehicleSpeed > 0.1f) {
				
				
				
				if(main.vController.drivetrain.gear>1){
					
					VehicleController.gas = 0;
					main.vController.brakeValue =1;
				}else{
					main.vController.brakeValue =0;
					VehicleController.gas = 0.7f;
				}
				return;
			} else {
			
					// Stopped below rest: select reverse, then apply a fixed 0.7 gas.
					main.vController.GearReverse ();
					main.vController.brakeValue = 0;
					VehicleController.gas = 0.7f;
		
			

				return;
			}
		}
	}
}
