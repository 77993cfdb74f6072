/*
 * A part module that, when the time circuits are on, checks the active vessel's speed each update,
 * draws one unit of GigaWatts, loads the save named in its window and starts it after a one-second
 * delay. RunFlux toggles timeJump and adds or removes OnDraw from the post-draw queue. OnUpdate
 * starts the TravelTime coroutine and clears loopBlock so only one attempt runs at a time.
 * TravelTime checks again before calling game.Start() and then sets loopBlock back.
 */
using System;
using UnityEngine;
using System.Collections;

namespace FluxKapacitor
{
	public class OuttaTime : PartModule
	{
		/// <summary>
		/// Target speed in m/s, set by a 0 to 120 slider and saved with the part.
		/// </summary>
		[KSPField(guiActive = true, guiActiveEditor = true, guiName = "Speed M/S", guiFormat = "N", isPersistant = true)][UI_FloatRange(minValue=0f, maxValue=120f, stepIncrement=1f)]        
		private float minSpeedTT = 39f;
		private string stringSpeedTT = "88";
		private bool timeJump = false;
		/// <summary>
		/// True while no jump is under way; OnUpdate clears it and TravelTime sets it again.
		/// </summary>
		private bool loopBlock = true;
		private String currentText = "quicksave";
		private String currWatt = "0.0";
		private String errInfo = "0.96 READY";
		
		private Rect _windowPosition = new Rect();
		
        public override void OnStart(StartState state)
        {
            if (state == StartState.Editor) return;
            Debug.Log("[FK] A Flux Kapacitor has been loaded!");
			Debug.Log("[FK] Flux Kapacitor Version 0.96 Initiated for KSP Version 1.0.5");
			Debug.Log("[FK] Welcome to the debug log. If I broke anything please tell my Author");
			Debug.Log("[FK] Correcting State of Time Circuit to off");
            // timeJump is not persisted and starts false, so the label is reset to match.
            Events["RunFlux"].guiName = "Enable Time Circuits";
			Debug.Log("[FK] Corrected! (I think... Probly Safe)");
        }
 
        void OnDraw()
        {
            if (vessel == FlightGlobals.ActiveVessel)
			_windowPosition = GUILayout.Window(20, _windowPosition, OnWindow, "Flux Time Circuts");
		}
		private void OnWindow(int windowId)
        {
			GUILayout.BeginHorizontal(GUILayout.Width(250));
			GUILayout.Label("Destination:");
			currentText = GUILayout.TextField(currentText, GUILayout.MinWidth(30));
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal(GUILayout.Width(250));
			GUILayout.Label("Required Speed: ");
			// The default 39 m/s gives 39 * 2.24 = 87.36, which rounds to 87, so it is shown as
			// 88.
			if (minSpeedTT == 39f) {
				stringSpeedTT = "88";
			} else {
				stringSpeedTT = "" + Math.Round(minSpeedTT * 2.24);
			}
			GUILayout.Label(stringSpeedTT + " mph");
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal(GUILayout.Width(250));
			GUILayout.Label("Current Speed: ");
			GUILayout.Label(Math.Round(vessel.speed * 2.24) + " mph");
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal(GUILayout.Width(250));
			GUILayout.Label("STATUS: ");
			GUILayout.Label(errInfo);
			GUILayout.EndHorizontal();
			GUI.DragWindow();
		}
		public override void OnLoad(ConfigNode node)
        {
        }
        public override void OnUpdate()
        {
			// The checks short-circuit, so GigaWatts are drawn only once the speed is reached; a
			// return of zero means nothing was drawn.
			if (timeJump && loopBlock && vessel.speed >= minSpeedTT && part.RequestResource("GigaWatts",1.0f) != 0.0f) {
				loopBlock = false;
				Debug.Log("[FK] Initiating Time Travel");
				errInfo = "SPEED AQUIRED! MAINTAIN SPEED!";
				Debug.Log("[FK] Attempting to load destination");
				Game game = GamePersistence.LoadGame(currentText,HighLogic.SaveFolder, true, true);
				Debug.Log("[FK] Starting Coroutine TravelTime");
				StartCoroutine(TravelTime(game));
			} else if (loopBlock) {
				// While a jump is under way loopBlock is false, so the coroutine's status text is
				// left alone.
				errInfo = "SPEED UP & CONFIRM CHARGE >= 1.21!";
			}
		}
		[KSPAction("Toggle Time Circuits")]
		public void ActionGFlux(KSPActionParam KSP) {
			RunFlux();
		}
		[KSPEvent(active = true, guiActive = true, guiActiveEditor = false, guiName = "Enable Time Circuits")]
		public void RunFlux() {
			timeJump = !timeJump;
			if (!timeJump) {
				Debug.Log("[FK] DE-Rendering GUI");
				RenderingManager.RemoveFromPostDrawQueue(0, OnDraw);
				Events["RunFlux"].guiName = "Enable Time Circuits";
			} else {
				Debug.Log("[FK] Rendering GUI");
				RenderingManager.AddToPostDrawQueue(0, OnDraw);
				Events["RunFlux"].guiName = "Disable Time Circuits";
			}
			
		}
		public override void OnActive() {
		}
		IEnumerator TravelTime(Game game) {
			Debug.Log("[FK] Effect & Sound to be re-implemented");
			yield return new WaitForSeconds(1f);
			errInfo = "SPEED AQUIRED! MAINTAIN SPEED!";
			// Allows 0.5 m/s below the target, needs LoadGame to have succeeded, and draws a
			// second unit.
			if (timeJump && (vessel.speed+.5) >= minSpeedTT && game != null && part.RequestResource("GigaWatts",1.0f) != 0.0f) {
				Debug.Log("[FK] Attempting Time Travel");
				game.Start();
				yield return new WaitForSeconds(.5f);
				Debug.Log("[FK] Destination unknown");
				loopBlock = true;
			} else {
				Debug.Log("[FK] Time Travel Failue caused by disabled flux or low GigaWatts or low speed");
				// Both branches reset loopBlock, so OnUpdate can try again while the circuits stay
				// on.
				loopBlock = true;
			}
		}
	}
}
