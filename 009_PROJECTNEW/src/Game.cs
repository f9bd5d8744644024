/*
 * Holds five seat position arrays, a table centre and a player prefab, and exposes a lazily
 * resolved static instance. Instance caches the first result it finds: a Game registered in the
 * current TableScope, or else any Game found in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

using _PROJECT_NEW.Scripts.Composition;

public class Game : MonoBehaviour
{


	static private Game _instance;

	private List<_PROJECT_NEW.Scripts.Player> players = new List<_PROJECT_NEW.Scripts.Player>();

	[Header("Position References")]
	public Transform[] seats8HolderRef;
	[Header("Position References")]
	public Transform[] seats7HolderRef;
	[Header("Position References")]
	public Transform[] seats6HolderRef;
	[Header("Position References")]
	public Transform[] seats5HolderRef;
	[Header("Position References")]
	public Transform[] seats4HolderRef;

	public Transform tableCenterRef;

	[Header("Prefabs")]
	public GameObject playerPrefab;

	// ====================================================================================
	// =============================== SINGLETON INSTANCE =================================
	// ====================================================================================
	
	public static Game Instance
	{
		get
		{
			// Once cached, the instance is not looked up again until the field compares equal to
			// null, which a destroyed Unity object also does.
			if (_instance != null) return _instance;

			// Prefer scope-resolved instance
			if (TableScope.TryGet(out Game scoped))
				return _instance = scoped;

			// Fallback for non-table scenes
			return _instance = FindObjectOfType<Game>();
		}
	}


	public void Initialize()
	{

	}
}
