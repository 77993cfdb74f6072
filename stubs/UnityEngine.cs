// Stand-in for the Unity engine: the GUI is written out as text, coroutines wait on the game's clock.
using System.Collections;

namespace UnityEngine;

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
public struct Rect { }
public class GUILayoutOption { }
public class WaitForSeconds { public float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
public static class GUI { public static void DragWindow() { } }
public static class GUILayout
{
	public static string typed; // text for the next text field, as if typed into it
	public static Rect Window(int id, Rect position, Action<int> func, string text)
	{
		Console.WriteLine("== " + text + " ==");
		func(id);
		return position;
	}
	public static void BeginHorizontal(params GUILayoutOption[] options) { }
	public static void EndHorizontal() => Console.WriteLine();
	public static void Label(string text) => Console.Write(text);
	public static string TextField(string text, params GUILayoutOption[] options)
	{
		text = typed ?? text;
		typed = null;
		Console.Write("[" + text + "]");
		return text;
	}
	public static GUILayoutOption Width(float width) => null;
	public static GUILayoutOption MinWidth(float width) => null;
}
public class MonoBehaviour
{
	public static double time;
	public static List<(double due, IEnumerator routine)> waiting = new();
	// Runs the routine to its next yield, a WaitForSeconds.
	public static void StartCoroutine(IEnumerator routine)
	{
		if (routine.MoveNext()) waiting.Add((time + ((WaitForSeconds)routine.Current).seconds, routine));
	}
}
