/*
 * Folder names for prefab categories, as static fields that any code can reassign.
 */
using UnityEngine;

public static class DirectoryPath {

	public static string Prefabs_Car = "Vehicles";
	public static string Prefabs_UI = "UI";
	public static string Prefabs_NPC = "Npc";
	public static string Prefabs_Particle = "Particles";
	public static string Prefabs_Texture = "Texture";
}
