using UnityEngine;

public class MGUnitArousalEffect : AppCustomBehaviour
{
    /// <summary>
    /// エフェクトの前面に出すレンダラたち
    /// </summary>
    [SerializeField] ParticleSystem _particleFront;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setColor(int attribute)
    {

    }
}
