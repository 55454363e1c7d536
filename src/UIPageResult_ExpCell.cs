/*
 * Start places four copies of the prefab under the grid and lays them out. SetUp must be called
 * before Start so that _prefab is set.
 */
using UnityEngine;

public class UIPageResult_ExpCell : WeldaNex.SACustomBehaviour
{
	[SerializeField]
	private UIGrid _gridRoot;

	private GameObject _prefab;

	public void SetUp( GameObject prefab )
	{
		_prefab = prefab;
	}

	void Start()
	{
		for( int i =0; i< 4; i++ )
		{
			WeldaNex.SACustomBehaviour.CreateWork( _prefab, _gridRoot.transform );
		}
		_gridRoot.Reposition();
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
