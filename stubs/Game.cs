// Stand-in for the game (Kerbal Space Program 1.0.5): what OuttaTime uses, and its flight frame.
using System.Reflection;
using UnityEngine;
public enum StartState { Editor, Flying }
public class KSPField : Attribute { public bool guiActive, guiActiveEditor, isPersistant; public string guiName, guiFormat; }
public class UI_FloatRange : Attribute { public float minValue, maxValue, stepIncrement; }
public class KSPEvent : Attribute { public bool active, guiActive, guiActiveEditor; public string guiName; }
public class KSPAction : Attribute { public KSPAction(string guiName) { } }
public class KSPActionParam { }
public class ConfigNode { }
public class BaseEvent { public string guiName; public Action Invoke; }
public class Vessel { public double speed; }
public static class FlightGlobals { public static Vessel ActiveVessel; }
public static class HighLogic { public static string SaveFolder = "default"; }

public class Part
{
	public Vessel vessel;
	public Dictionary<string, double> Resources = new();
	public double RequestResource(string name, double demand)
	{
		// Draws only from this part's own entry, giving 0 if it is missing; the game's
		// RequestResource draws through the vessel's resource flow.
		Resources.TryGetValue(name, out double held);
		double got = Math.Min(held, demand);
		Resources[name] = held - got;
		return got;
	}
}

public class PartModule : MonoBehaviour
{
	public Part part;
	public Vessel vessel => part.vessel;
	public Dictionary<string, BaseEvent> Events = new();
	public PartModule()
	{
		foreach (MethodInfo m in GetType().GetMethods())
			foreach (KSPEvent e in m.GetCustomAttributes(typeof(KSPEvent), true))
				Events[m.Name] = new BaseEvent { guiName = e.guiName, Invoke = m.CreateDelegate<Action>(this) };
	}
	public virtual void OnStart(StartState state) { }
	public virtual void OnLoad(ConfigNode node) { }
	public virtual void OnUpdate() { }
	public virtual void OnActive() { }
}

public static class RenderingManager
{
	public static List<Action> postDraw = new();
	public static void AddToPostDrawQueue(int queueSpot, Action drawFunction) => postDraw.Add(drawFunction);
	public static void RemoveFromPostDrawQueue(int queueSpot, Action drawFunction) => postDraw.Remove(drawFunction);
}
/// <summary>
/// Here Start only logs the save path, where the game's Game.Start loads the saved game.
/// </summary>
public class Game { public string file; public void Start() => Debug.Log("Game started from " + file); }

public static class GamePersistence
{
	public static Game LoadGame(string filename, string saveFolder, bool nullIfIncompatible, bool quiet)
	{
		// Only checks that the file exists and ignores both flags; the game's LoadGame reads and
		// parses the save.
		string file = $"saves/{saveFolder}/{filename}.sfs";
		return System.IO.File.Exists(file) ? new Game { file = file } : null;
	}
}

// Shared by the tests and the example.
public static class Flight
{
	public static void Frame(PartModule module, double seconds)
	{
		module.OnUpdate();
		foreach (Action draw in RenderingManager.postDraw.ToArray()) draw();
		MonoBehaviour.time += seconds;
		foreach (var w in MonoBehaviour.waiting.FindAll(w => w.due <= MonoBehaviour.time))
		{
			MonoBehaviour.waiting.Remove(w);
			MonoBehaviour.StartCoroutine(w.routine);
		}
	}
	// The part's slider for a [KSPField].
	public static void Slide(PartModule module, string field, float value) =>
		module.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(module, value);
}
