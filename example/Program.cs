// Plays the game's part: a flight frame for each line read.
using System.Globalization;
using FluxKapacitor;
using UnityEngine;

// Runs one OuttaTime module in the stub game from standard input, with invariant culture so
// numbers parse with a dot. Each line sets the speed, toggles the circuits, moves the slider with
// "set N" or types text, then a half-second frame follows.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Vessel vessel = FlightGlobals.ActiveVessel = new Vessel();
OuttaTime module = new OuttaTime { part = new Part { vessel = vessel } };
module.part.Resources["GigaWatts"] = 3;
module.OnStart(StartState.Flying);
string line;
while ((line = Console.ReadLine()) != null)
{
	if (double.TryParse(line, out double speed)) vessel.speed = speed;
	else if (line == "toggle") module.Events["RunFlux"].Invoke();
	else if (line == "action") module.ActionGFlux(new KSPActionParam());
	else if (line.StartsWith("set ")) Flight.Slide(module, "minSpeedTT", float.Parse(line[4..]));
	else GUILayout.typed = line;
	Flight.Frame(module, .5);
}
