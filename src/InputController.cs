/*
 * Handles presses on the driving HUD buttons. Each instance has one public flag set, and OnPress
 * runs the branch of the first flag in its chain that is true. OnPress gets true on press and
 * false on release. Steering buttons only set goLeft or goRight, which Update turns into a steer
 * value every frame. Gear buttons start knob animations that Update plays out. The static pressed
 * flags are shared by every instance and by GearKnob, so CheckSomethingPressed reports whether any
 * control is held.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
	public MainGameplay main;
	public bool accelerate;
	public bool brake;
	public bool steer_left; //used for left arrow instead of steering wheel
	public bool steer_right; //used for right arrow instead of steering wheel
	public bool camera;
	public bool pause;
	public bool gear;
	public bool blink_left;
	public bool blink_right;
	public bool lights_switch;
	public bool seatbelt;
	public bool gear_up;
	public bool gear_down;
	bool goLeft;
	bool goRight;
	bool returnToNull;
	public Transform switcher;

	/// <summary>
	/// 1000 and 1001 mean no touch owns the left or right button. The first touch to reach the
	/// button is stored, and only that touch's press or release is acted on, so another finger
	/// lifting elsewhere cannot end steering.
	/// </summary>
	int tId = 1000;
	int tId2 = 1001;

	/// <summary>
	/// 1 for forward, -1 for reverse; the gear button flips it.
	/// </summary>
	int gearBox = 1;
	
	public bool pause_btn_resume;
	public bool pause_btn_restart;
	public bool pause_btn_mainmenu;
	
	public bool wf_btn_nextlevel;

	public bool tut_skip;
	public bool tut_next;
	public bool close_exam;

	public bool share_fb;
	public bool share_g;
	public bool close_challange;

	/// <summary>
	/// Slide target set by the gear button: 1 eases the knob to y 0.35, -1 eases it to 0.15, and 0
	/// means idle.
	/// </summary>
	int direction = 0;

	public Transform gear_knob;

	int direction_manual = 0;
	/// <summary>
	/// 1 or -1 once a manual nudge has reached its limit and the knob is heading back to y 0.2; 0
	/// otherwise.
	/// </summary>
	int returning = 0;

	/// <summary>
	/// Shared by all instances; CheckSomethingPressed returns true while any of these is set.
	/// </summary>
	public static bool gasPressed = false;
	public static bool brakePressed = false;
	public static bool leftPressed = false;
	public static bool rightPressed = false;
	public static bool sWheelPressed = false;
	public static bool gearPressed = false;
	public static bool blinkerPressed = false;
	public static bool seatbeltPressed = false;

	void OnPress(bool isDown)
	{
	if(accelerate)
		{
			if(isDown)
			{
				VehicleController.gas=1;

				// Warns on each press while pus_centura is false, but the press still accelerates.
				if(!main.pus_centura)
				{
					main.PopupXP("NO SEATBELT ON!",0,-200);
				}

				main.CheckLightsIfNight();

				gasPressed = true;
			}
			else
			{
				VehicleController.gas=0;				
				gasPressed = false;
			}
		}
		else if(brake)
		{
		 if (isDown)
		 {
		  main.vController.brakeValue=1;
		  main.vehicle.StopLights(true);
		  
		  brakePressed = true;
		 }
		 else
		 {
		  main.vController.brakeValue=0;
		  main.vehicle.StopLights(false);
		  
		  brakePressed = false;
		 }
		}
		else if(steer_left)
		{
			//Multitouch avoid bug
			if(tId == 1000)
				tId=UICamera.currentTouchID;

		 if (isDown && tId == UICamera.currentTouchID)
		 {
			goLeft=true;

			leftPressed = true;
		 }
		 else if(!isDown && tId == UICamera.currentTouchID)
		 {
			tId=1000;
			goLeft=false;
			
			leftPressed = false;

			// Straightens the wheels on release; Update stops writing -1 once goLeft is false.
			main.vController.steer=0;
		 }
		}
		else if(steer_right)
		{
			//Multitouch avoid bug
			if(tId2 == 1001)
				tId2=UICamera.currentTouchID;

		 if (isDown && tId2 == UICamera.currentTouchID)
		 {
			goRight=true;
			
			rightPressed = true;
		 }
		 else if(!isDown && tId2 == UICamera.currentTouchID)
		 {
			tId2=1001;
			goRight=false;
			main.vController.steer=0;

			rightPressed = false;
		 }
		}
		else if(gear)
		{
			if(isDown)
			{
				// Since gearBox starts at 1, the first press goes to reverse with rear lights on,
				// and the next press goes back to forward.
				if(gearBox==1) //reverse
				{
					gearBox=-1;
					main.vController.GearReverse();
					main.vehicle.RearLights(true);
				}
				else //forward
				{
					gearBox=1;
					main.vController.GearForward();
					main.vehicle.RearLights(false);
				}

				// Going to reverse sets direction to -1, so Update eases the knob down to y 0.15.
				direction = gearBox;

				gearPressed = true;
			} 
			else
			{
				gearPressed = false;
			}
			
		}
		else if(gear_up)
		{
			if(isDown)
			{
				main.vController.ManualUp();
				
				// Starts a nudge that moves the knob up to y 0.25 and back to 0.2, played out by
				// Update.
				direction_manual=1;
				
				gearPressed = true;
			} 
			else
			{
				gearPressed = false;
			}
		}
		else if(gear_down)
		{
			if(isDown)
			{
				main.vController.ManualDown();
				
				direction_manual=-1;
				
				gearPressed = true;
			} 
			else
			{
				gearPressed = false;
			}
		}
		else if(pause)
		{
		 if (isDown)
		 {
		  main.Pause(true);
		 }
		}
		else if(camera)
		{
		 if (isDown)
		 {
		  main.main_camera.Next();
		 }
		}
		else if(blink_left)
		{
			if(isDown)
			{
				main.TurnSignals(-1);
				blinkerPressed = true;
			}
			else
			{
				blinkerPressed = false;
			}
		}
		else if(blink_right)
		{
			if(isDown)
			{
				main.TurnSignals(1);
				blinkerPressed = true;
			}
			else
			{
				blinkerPressed = false;
			}
		}
		else if(lights_switch)
		{
		 if (isDown)
		 {
		  // Values 0, 1 and 2 turn the switch to 35, 0 and -35 degrees about z; any other value
		  // leaves it as it is.
		  int l_switcher = main.vehicle.HeadlightSwitch();

			 if(l_switcher==0)
			 {
			  switcher.localEulerAngles = new Vector3(0,0,35);
			 }
			 if(l_switcher==1)
			 {
			  switcher.localEulerAngles = new Vector3(0,0,0);
			 }
			 if(l_switcher==2)
			 {
			  switcher.localEulerAngles = new Vector3(0,0,-35);
			 }


		 }
		}
		else if(pause_btn_resume)
		{
			// Not gated on isDown, so this runs on both the press call and the release call.
			main.Pause(false);
		}
		else if(pause_btn_restart)
		{
			Level.loadGame = 1;
			
			// Resets the time scale so the reloaded scene runs at normal speed, whatever scale was
			// in force.
			Time.timeScale = 1;
			
			Application.LoadLevel("LoadGameplay");
	
		}
		else if(pause_btn_mainmenu)
		{
			Level.loadGame = 0;
			
			main.closeChallengePanels();

			Application.LoadLevel("LoadGameplay");
		}
		else if(wf_btn_nextlevel)
		{
			Level.loadGame = 1;
			
			Level.level++;

			Application.LoadLevel("LoadGameplay");
		}
		else if(seatbelt)
		{
			if(isDown)
			{
				seatbeltPressed = true;
			}
			else
			{ 
				seatbeltPressed = false;

				// The belt action runs on release, not on press.
				main.PuneCentura();
			}

		}
		else if(tut_next && isDown)
		{
			main.NextTutorial();
		}
		else if(tut_skip)
		{
			main.CloseTutorial();
		}
		else if(close_exam)
		{
			main.CloseExam();
		}
		else if(close_challange)
		{
			main.CloseChallenge();
		}
		else if(share_fb && isDown)
		{
			FacebookSNS.Instance().PostStoryWithFeedDialog(string.Empty, "School Driving 3D", "Free Download", 
		                                               "Beat my score on School Driving 3D", "https://play.google.com/store/apps/details?id=com.example.schooldriving3d", 
		                                               "http://www.studio.example/wp-content/uploads/2014/04/icon_150.png",string.Empty);
		}
		else if(share_g && isDown)
		{
			Application.OpenURL("https://plus.google.com/share?url=https://play.google.com/store/apps/details?id=com.example.schooldriving3d");
		}
	
	}

	void Update()
	{
		// Written every frame while held; if both arrows are held, right wins because it is
		// written last.
		if(goLeft)
		{
			main.vController.steer=-1;
		}
		if(goRight)
		{
			main.vController.steer=1;
		}

		if(direction!=0)
		{
			if(direction==1)
			{
				// Eases y toward 0.35 at rate 2 per second, stopping within 0.001 of it, as the
				// ease never quite reaches it.
				gear_knob.position = new Vector3(gear_knob.position.x,Mathf.Lerp(gear_knob.position.y,0.35f,Time.deltaTime*2),gear_knob.position.z);
				if(gear_knob.position.y>=0.349f)
				{
					direction=0;
				}
			}
			else if(direction==-1)
			{
				// Mirrors the ease above toward 0.15. At 60 frames per second, each frame covers a
				// thirtieth of the remaining gap.
				gear_knob.position = new Vector3(gear_knob.position.x,Mathf.Lerp(gear_knob.position.y,0.15f,Time.deltaTime*2),gear_knob.position.z);
				if(gear_knob.position.y<=0.151f)
				{
					direction=0;
				}
			}
		}

		if(direction_manual!=0)
		{
			if(direction_manual==1)
			{
				if(returning==0)
				{
					// Moves 0.001 per frame, so going from the centre at 0.2 up to 0.25 takes
					// about 50 frames; the speed depends on frame rate.
					if(gear_knob.position.y<0.25f)
					{
						gear_knob.position = new Vector3(gear_knob.position.x,gear_knob.position.y+0.001f,gear_knob.position.z);
					}
					else
					{
						returning=1;
					}
				}
			}
			else if(direction_manual==-1)
			{
				if(returning==0)
				{
					if(gear_knob.position.y>0.15f)
					{
						gear_knob.position = new Vector3(gear_knob.position.x,gear_knob.position.y-0.001f,gear_knob.position.z);
					}
					else
					{
						returning=-1;
					}
				}
			}

			// Once the limit is reached, the knob moves back to 0.2 at the same step, then both
			// counters reset so another nudge can start.
			if(returning!=0)
			{
				if(returning==1)
				{
					if(gear_knob.position.y>0.2f)
					{
						gear_knob.position = new Vector3(gear_knob.position.x,gear_knob.position.y-0.001f,gear_knob.position.z);
					}
					else
					{
						returning=0;
						direction_manual=0;
					}
				}
				if(returning==-1)
				{
					if(gear_knob.position.y<0.2f)
					{
						gear_knob.position = new Vector3(gear_knob.position.x,gear_knob.position.y+0.001f,gear_knob.position.z);
					} 
					else
					{
						returning=0;
						direction_manual=0;
					}
				}
			}
		}

	}

	/// <summary>
	/// Clears all eight shared pressed flags.
	/// </summary>
	public static void RestartPressed()
	{
		gasPressed = false;
		brakePressed = false;
		leftPressed = false;
		rightPressed = false;
		sWheelPressed = false;
		gearPressed = false;
		blinkerPressed = false;
		seatbeltPressed = false;
	}

	/// <summary>
	/// Returns false only when all eight flags are clear.
	/// </summary>
	public static bool CheckSomethingPressed()
	{
		if(gasPressed) return true;
		if(brakePressed) return true;
		if(leftPressed) return true;
		if(rightPressed) return true;
		if(sWheelPressed) return true;
		if(gearPressed) return true;
		if(blinkerPressed) return true;
		if(seatbeltPressed) return true;
		return false;
	}


}
