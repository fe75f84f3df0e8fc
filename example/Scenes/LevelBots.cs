// What the bots of a fight level need besides the fighters: the path grid (ArtificialIntelligence.Path.Grid) over
// the play area, its nodes sized to the fighters (the row a fighter stands in holds its chest and the guns lying
// ready, so a path along the ground never points up into a jump), blocked by the level's Ground and Obstacle
// colliders; and the item database (BotDatabase.Database) that the spawned guns and pickups register with.
using ArtificialIntelligence.BotDatabase;
using UnityEngine;
using PathGrid = ArtificialIntelligence.Path.Grid;

namespace Example
{
	public static class LevelBots
	{
		/// <summary>Call after the level's colliders are built; replaces a grid the level already holds.</summary>
		public static void AddToLevel()
		{
			foreach (var old in Object.FindObjectsOfType<PathGrid>()) Object.DestroyImmediate(old.gameObject);
			var go = Build.Go("Grid");
			go.SetActive(false); // the grid is made in Awake, from the fields set here
			var grid = go.AddComponent<PathGrid>();
			grid.transform.position = new Vector3(0f, 10.75f, 0f); // rows from y = -4.25: the ground row, then 0.25-1.75
			grid.gridWorldSize = new Vector2(42f, 30f);
			grid.nodeRadius = 0.75f;
			grid.unwalkableMask = LayerMask.GetMask("Ground", "Obstacle");
			go.SetActive(true);
			if (!Object.FindObjectOfType<Database>()) Build.Add<Database>("Database");
		}
	}
}
