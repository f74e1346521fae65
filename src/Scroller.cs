/*
 * Setup adds a ScrollRect component to the scroller's own game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scroller : BaseObj
{
    public Scroller()
    {

    }

    public void Setup(BaseObj content)
    {
        ScrollRect sr = this.gameObject.AddComponent<ScrollRect>();

        
    }
    
    void Start()
    {

    }

    void Update()
    {

    }
}
