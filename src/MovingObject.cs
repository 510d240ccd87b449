/*
 * Keeps a list of Player-tagged rigidbodies that touch this object, adding each on collision enter
 * and removing it on exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingObject : MonoBehaviour
{
	public Rigidbody Body;
	
    public List<Rigidbody> Connnected;
    
    public void OnCollisionEnter(Collision _col)
    {
    	if(!_col.transform.CompareTag("Player"))
    	{
    		return;
    	}
    	
    	Connnected.Add(_col.rigidbody);
    }
    
    public void OnCollisionExit(Collision _col)
    {
    	if(!_col.transform.CompareTag("Player"))
    	{
    		return;
    	}
    	
    	Connnected.Remove(_col.rigidbody);
    }
}
