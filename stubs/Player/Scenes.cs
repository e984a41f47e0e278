/*
 * The Player's scene table: each scene the game loads is a file Scenes/<name>.json listing its
 * root objects in the prefab form of the engine stand-in (names, components, the serialized
 * values the game's files do not hold). The first scene is "Intro".
 */
using System;
using System.IO;
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public const string First = "Intro";

		public static void Build(string name)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".json");
			if (!File.Exists(file))
			{
				Debug.LogError("The Player has no scene named " + name);
				return;
			}
			Prefab.BuildAll(File.ReadAllText(file));
		}

		/// <summary>Sets the engine going at the first scene.</summary>
		public static void Start()
		{
			System.Reflection.Assembly.Load("Game");
			PlayerLoop.SceneBuilder = Build;
			PlayerLoop.LoadFirstScene(First);
		}
	}
}
