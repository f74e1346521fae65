/*
 * Holds a saved x position that Logger.CompletedAnimParam reads.
 */
using UnityEngine;

public class GenericObj : Object
{

    public double savedX;

}
