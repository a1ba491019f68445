using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places the pooled pieces one after another from a position, and gives them back to the pool.
/// With the pool disabled nothing is placed.
/// </summary>
public class Wrapper {
	private const float pieceLength = 10f;
	private static List<GameObject> placed = new List<GameObject>();

	public static void spawnFrom (float position) {
		if (PoolManager.disableMe) {
			return;
		}
		foreach (string pieceName in PoolManager.pooledNames) {
			GameObject piece = PoolManager.make(pieceName);
			piece.transform.position = new Vector3(0f, 0f, position);
			placed.Add(piece);
			position += pieceLength;
		}
	}

	public static void cleanup () {
		foreach (GameObject piece in placed) {
			PoolManager.killGameObject(piece);
		}
		placed.Clear();
		PoolManager.cleanup();
	}
}
