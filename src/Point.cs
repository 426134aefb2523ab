/*
 * Plain mutable pair of integer grid coordinates.
 */
using UnityEngine;

public class Point
{
	public int x;
	public int y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
