/*
 * Keeps a rectangular area stocked with copies of one prefab. Awake places count animals at random
 * ground points, and each spawned animal's death schedules one replacement after spawnAfterTime
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Velnotia.SimEngine;
using UnityEngine;

public class AnimalSpawner : MonoBehaviour
{
	public GameObject animalPrefab;

	public bool isGizmoSolid;

	public float width = 10f;

	public float height = 10f;

	public int count = 10;

	public float spawnAfterTime = 5f;

	public Color gizmoColor = Color.blue;

	private void Awake()
	{
		for (int i = 0; i < count; i++)
		{
			SpawnEnemy();
		}
	}

	private void OnAnimalDied()
	{
		StartCoroutine(SpawnAfter(spawnAfterTime));
	}

	private void SpawnEnemy()
	{
		// Rays start at height 300 and point down; a miss spawns nothing and is not retried, so
		// fewer than count animals can appear. Example: a spawner at x 50 with width 10 picks x
		// from 45 to 55.
		float y = 300f;
		float x = base.transform.position.x - width / 2f;
		x += Random.Range(0f, width);
		float z = base.transform.position.z - height / 2f;
		z += Random.Range(0f, height);
		Vector3 origin = new Vector3(x, y, z);
		RaycastHit hitInfo;
		if (!Physics.Raycast(origin, -Vector3.up, out hitInfo))
		{
			return;
		}
		GameObject animal = Object.Instantiate(animalPrefab);
		animal.transform.position = hitInfo.point;
		LiveSystem liveSystem = animal.GetComponent<LiveSystem>();
		liveSystem.onDied += OnAnimalDied;
	}

	private IEnumerator SpawnAfter(float time)
	{
		yield return new WaitForSeconds(time);
		SpawnEnemy();
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = gizmoColor;
		if (isGizmoSolid)
		{
			// The gizmo box is 80 units tall and centred on the spawner, matching the sampled
			// width and height.
			Gizmos.DrawCube(base.transform.position, new Vector3(width, 80f, height));
		}
		else
		{
			Gizmos.DrawWireCube(base.transform.position, new Vector3(width, 80f, height));
		}
	}
}
