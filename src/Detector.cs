/*
 * Makes sure the manager and UI prefabs exist: each is loaded from Resources and instantiated only
 * when no object carries its tag.
 */
using UnityEngine;

public class Detector : MonoBehaviour
{
	void Awake()
	{
		if (GameObject.FindGameObjectWithTag("Manager") == null)
		{
			GameObject managerPrefab = (GameObject)Resources.Load("Prefab/Manager/DDDManager");
			Instantiate(managerPrefab);
		}

		if (GameObject.FindGameObjectWithTag("UI") == null)
		{
			GameObject uiPrefab = (GameObject)Resources.Load("Prefab/UI/DDDUI");
			Instantiate(uiPrefab);
		}
	}
}
