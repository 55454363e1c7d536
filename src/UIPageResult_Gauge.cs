using UnityEngine;

public class UIPageResult_Gauge : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	public void setParam(int start, int target)
	{
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
