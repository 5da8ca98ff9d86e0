using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Missle : Logic
{
	public Transform BombcrushHolder;
	public float damage;
	public bool fading;
	public int guyId;
	public int headToHit;
	public float sizeFactor;
	public GameObject Smoke;
	public virtual void OnCollisionEnter2D(Collision2D collision) { }
}
