// Stand-in for the third-party SDK service that Core sets up: a plain stand-in whose Setup logs.
using UnityEngine;

public class ThirdPartyService
{
    public void Setup()
    {
        Debug.Log("ThirdPartyService: set up");
    }
}
