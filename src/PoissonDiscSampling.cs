using System.Collections.Generic;
using UnityEngine;

public static class PoissonDiscSampling {

	/// <summary>
	/// Generates a list of points which endow a Poisson disk distribution.
	/// </summary>
	/// <param name="radius"> radius for the seperation of a generated point with all the other points.
	/// <param name="sampleRegionSize"> the size of the interval where the generated points belongs.
	/// <param name="numSamplesBeforeRejection"> the precision, the higher the value the more time it takes to generate.
	/// <return> A list of generated points, all seperated from each other from at least radius.
	public static List<Vector2> GeneratePoints (
		float radius, Vector2 sampleRegionSize, int numSamplesBeforeRejection = 30)
	{
		// With this cell size a cell's diagonal equals radius, so each cell holds at most one
		// point.
		float cellSize = radius/Mathf.Sqrt(2);

		int [,] grid = new int[Mathf.CeilToInt(sampleRegionSize.x/cellSize),
							   Mathf.CeilToInt(sampleRegionSize.y/cellSize)];

		List<Vector2> points = new List<Vector2>();
		List<Vector2> spawnPoints = new List<Vector2> ();

		// Sampling grows outward from the region center; the result is never empty for a positive
		// region.
		spawnPoints.Add (sampleRegionSize / 2);
		while (spawnPoints.Count > 0)
		{
			int spawnIndex = Random.Range(0, spawnPoints.Count);
			Vector2 spawnCenter = spawnPoints[spawnIndex];
			bool candidateAccepted = false;

			for (int i = 0; i < numSamplesBeforeRejection; i++)
			{
				float angle = Random.value * Mathf.PI * 2;
				Vector2 dir = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
				// Candidates lie in the ring between radius and 2*radius around the spawn point.
				Vector2 candidate = spawnCenter + dir * Random.Range(radius, 2*radius);
				if (IsValid (candidate, sampleRegionSize, cellSize, radius, points, grid)) {
					points.Add(candidate);
					spawnPoints.Add(candidate);
					// Stored as index plus one so that zero marks an empty cell.
					grid[(int)(candidate.x/cellSize), (int)(candidate.y/cellSize)] = points.Count;
					candidateAccepted = true;
					break;
				}
			}
			// A point that gives no valid candidate after all attempts is retired; the loop ends
			// when none remain.
			if (!candidateAccepted) {
				spawnPoints.RemoveAt(spawnIndex);
			}
		}

		return points;
	}

	static bool IsValid(Vector2 candidate, Vector2 sampleRegionSize, float cellSize, float radius, List<Vector2> points, int[,] grid) {
		if (candidate.x >=0 && candidate.x < sampleRegionSize.x && candidate.y >= 0 && candidate.y < sampleRegionSize.y) {
			int cellX = (int)(candidate.x / cellSize);
			int cellY = (int)(candidate.y/cellSize);
			// Two cells each way cover every cell that can hold a point closer than radius.
			int searchStartX = Mathf.Max(0,cellX -2);
			int searchEndX = Mathf.Min(cellX+2,grid.GetLength(0)-1);
			int searchStartY = Mathf.Max(0,cellY -2);
			int searchEndY = Mathf.Min(cellY+2,grid.GetLength(1)-1);

			for (int x = searchStartX; x <= searchEndX; x++) {
				for (int y = searchStartY; y <= searchEndY; y++) {
					int pointIndex = grid[x,y]-1;
					if (pointIndex != -1) {
						float sqrDst = (candidate - points[pointIndex]).sqrMagnitude;
						if (sqrDst < radius*radius) {
							return false;
						}
					}
				}
			}
			return true;
		}
		return false;
	}

}
