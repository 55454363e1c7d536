/*
 * Sets the render queue of this object's material once at Start, so effects draw in a set order.
 * Without obj the queue is 3000 plus _dip; with obj it is obj's queue plus _dip. A missing
 * Renderer on either object logs an error and leaves the queue as it was.
 */
using UnityEngine;

public class UIObjCommon_Effect : MonoBehaviour
{

	[SerializeField] int _dip;



	[SerializeField] GameObject obj;
    Material _material;




	// Use this for initialization
	void Start()
    {
        //Rendererがなかったらエラー表示
        if (gameObject.GetComponent<Renderer>() == null)
        {
            AppDebug.LogError("gameObject : Materialがありません");
            return;
        }
        
        if (obj == null)
        {
            // Reading Renderer.material gives this renderer its own material instance, so other
            // users of the shared material keep their queue.
            _material = gameObject.GetComponent<Renderer>().material;
            _material.renderQueue = 3000 + _dip;
        }
        else
        {
            //Rendererがなかったらエラー表示
            if (obj.GetComponent<Renderer>() == null)
            {
                AppDebug.LogError("obj : Materialがありません");
                return;
            }
            // For example, if obj's queue is 3000 and _dip is 5, this material gets 3005 and draws
            // after obj.
            Material _son = obj.GetComponent<Renderer>().material;
            _material = gameObject.GetComponent<Renderer>().material;
            _material.renderQueue = _son.renderQueue + _dip;
        }
       
	}
	
}
