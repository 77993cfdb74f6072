/*
 * Tests OuttaTime through the stub game by driving half-second frames and reading the console text
 * that each frame writes. Every test starts from a new module on the active vessel with 3
 * GigaWatts and a save named past on disk.
 */
using FluxKapacitor;
using UnityEngine;
using Xunit;

public class OuttaTimeTests
{
	StringWriter output = new();
	Vessel vessel = FlightGlobals.ActiveVessel = new Vessel();
	OuttaTime module;

	/// <summary>
	/// xUnit builds a new instance for each test, but the waiting coroutine list is static, so it
	/// is cleared here. The empty past.sfs exists so that the stub LoadGame finds it.
	/// </summary>
	public OuttaTimeTests()
	{
		Console.SetOut(output);
		MonoBehaviour.waiting.Clear();
		Directory.CreateDirectory("saves/default");
		File.WriteAllText("saves/default/past.sfs", "");
		module = new OuttaTime { part = new Part { vessel = vessel } };
		module.part.Resources["GigaWatts"] = 3;
	}

	string Frame()
	{
		// Text written before this frame is skipped, so the result holds only this frame's output.
		int start = output.GetStringBuilder().Length;
		Flight.Frame(module, .5);
		return output.ToString().Substring(start);
	}

	[Fact]
	public void StartInFlightLabelsTheButton()
	{
		// Overwriting the label first proves that the flight start sets it, while an editor start
		// must log nothing.
		module.Events["RunFlux"].guiName = "?";
		module.OnStart(StartState.Editor);
		Assert.Equal("", output.ToString());
		module.OnStart(StartState.Flying);
		Assert.Contains("[FK] A Flux Kapacitor has been loaded!", output.ToString());
		Assert.Equal("Enable Time Circuits", module.Events["RunFlux"].guiName);
	}

	[Fact]
	public void ButtonAndActionToggleTheWindow()
	{
		module.Events["RunFlux"].Invoke();
		Assert.Equal("Disable Time Circuits", module.Events["RunFlux"].guiName);
		Assert.Contains("Flux Time Circuts", Frame());
		module.ActionGFlux(null);
		Assert.Equal("Enable Time Circuits", module.Events["RunFlux"].guiName);
		// With the circuits off, even a fast vessel gives no window or travel text.
		vessel.speed = 39;
		Assert.Equal("", Frame());
	}

	[Fact]
	public void WindowShowsForTheActiveVessel()
	{
		module.RunFlux();
		vessel.speed = 10;
		GUILayout.typed = "past";
		Assert.Equal("== Flux Time Circuts ==\nDestination:[past]\nRequired Speed: 88 mph\nCurrent Speed: 22 mph\nSTATUS: SPEED UP & CONFIRM CHARGE >= 1.21!\n", Frame());
		FlightGlobals.ActiveVessel = new Vessel();
		Assert.Equal("", Frame());
	}

	[Fact]
	public void SpeedSliderSetsRequiredSpeed()
	{
		module.RunFlux();
		Flight.Slide(module, "minSpeedTT", 40f);
		// 39.9 falls short and 40 passes, so a speed equal to the slider value is enough.
		vessel.speed = 39.9;
		Assert.DoesNotContain("Initiating", Frame());
		Assert.Contains("Required Speed: 90 mph", output.ToString());
		vessel.speed = 40;
		Assert.Contains("Initiating", Frame());
	}

	[Fact]
	public void TimeTravelNeedsSpeedPowerSaveAndCircuitsOneSecondOn()
	{
		module.RunFlux();
		GUILayout.typed = "nowhere";
		Frame();
		vessel.speed = 39;
		Assert.Contains("Initiating", Frame());
		GUILayout.typed = "past";
		Assert.Contains("Failue", Frame());
		Assert.Contains("Initiating", Frame());
		// Speed, then power, then the circuits are each taken away in turn, and the frame after
		// each attempt must report failure.
		vessel.speed = 38.4;
		Assert.Contains("Failue", Frame());
		vessel.speed = 39;
		module.part.Resources["GigaWatts"] = 1;
		Assert.Contains("Initiating", Frame());
		Assert.Contains("Failue", Frame());
		module.part.Resources["GigaWatts"] = 3;
		Assert.Contains("Initiating", Frame());
		module.RunFlux();
		Assert.Contains("Failue", Frame());
		module.RunFlux();
		Assert.Contains("Initiating", Frame());
		Assert.DoesNotContain("Game started", output.ToString());
		// 38.5 is expected to pass where 38.4 failed, and only now does the past save load and
		// start.
		vessel.speed = 38.5;
		Assert.Contains("Game started from saves/default/past.sfs", Frame());
		Assert.Contains("SPEED!\n[FK] Destination unknown", Frame());
	}
}
