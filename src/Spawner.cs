using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Spawner : MonoBehaviour
{
	public List<Guy> allGuys;
	public bool archMage;
	public int currentChallenge;
	public int currentChallengeUnmod;
	public GameObject flappyMosquito;
	public HolyTrinity[] holyTrinity;
	public MadBomber madBomber;
	public int previousReward;
	public int rotation;
	public float survivalTime;
	public static Spawner Instance;
	public void FillShip(Ship ship, Transform unitSlot, int jointIndex) { }
	public float GetShieldLife() { return default; }
	public int SpawnElemental(Vector3 position, bool fromMage, bool big) { return default; }
	public void SpawnSkeleton(Transform slot) { }
}
