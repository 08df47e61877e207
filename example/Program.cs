// The start: plays Unity's part. Builds the demo scene, then runs it on commands read from standard input, printing
// a status line after each.
using System;
using UnityEngine;

public static class Program {

	public static void Main () {
		DemoScene scene = DemoScene.Build();
		Engine.Frame();
		Console.WriteLine(scene.Status());
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.Write(scene.Command(line));
			Console.WriteLine(scene.Status());
		}
	}
}
